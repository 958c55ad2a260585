/*
 * Last-in-first-out stack over an ObjectArrayList, with the top at the highest index. Pop and Peek
 * throw ChecksumException 3501 when empty, while PeekAt reads relative to the top without that
 * check.
 */
using System.Collections.Generic;
namespace ConnectorMetadata
{
    internal sealed class ObjectStack
    {
        private ObjectArrayList items = new ObjectArrayList();

        public void Push(object a)
        {
            this.items.Add(a);
        }

        public object Pop()
        {
            bool flag = this.IsEmpty();
            if (flag)
            {
                throw new ChecksumException(3501, "Stack is empty.");
            }
            // Reads the top before removing it, because after RemoveAt the same index no longer
            // holds that element.
            object result = this.items.Get(this.GetCount() - 1);
            this.items.RemoveAt(this.GetCount() - 1);
            return result;
        }

        public object Peek()
        {
            bool flag = this.IsEmpty();
            if (flag)
            {
                throw new ChecksumException(3501, "Stack is empty.");
            }
            int index = this.GetCount() - 1;
            return this.items.Get(index);
        }

        public int GetCount()
        {
            return this.items.Count();
        }

        public bool IsEmpty()
        {
            return this.GetCount() == 0;
        }

        public void Clear()
        {
            this.items.Clear();
        }

        public object PeekAt(int a)
        {
            // Depth is counted from the top: with 3 items, PeekAt(0) reads index 2 (same as Peek)
            // and PeekAt(2) reads index 0.
            return this.items.Get(this.GetCount() - a - 1);
        }
    }
}
