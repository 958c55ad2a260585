using System;
using System.Collections;
using System.Collections.Generic;

namespace DevOpsConnector
{
    /// <summary>
    /// Forward cursor over an ItemList&lt;T&gt;. Current is a field, refreshed by MoveNext.
    /// </summary>
    public class ItemEnumerator<T> : IEnumerator<T>, Enumerator2
    {
        private readonly IList<T> items;
        private int index = -1;
        /// <summary>
        /// A public field, set only by MoveNext, Next and Reset.
        /// </summary>
        public T Current;

        public ItemEnumerator(IList<T> items)
        {
            this.items = items;
        }

        public bool MoveNext()
        {
            if (index + 1 >= items.Count)
            {
                // Past the end, the index stays at Count and Current is default, so further
                // MoveNext calls keep returning false.
                index = items.Count;
                Current = default(T);
                return false;
            }
            index++;
            Current = items[index];
            return true;
        }

        public T get_Current()
        {
            return Current;
        }

        public bool HasNext()
        {
            // Looks ahead without moving.
            return index + 1 < items.Count;
        }

        public object GetCurrent()
        {
            return Current;
        }

        /// <summary>
        /// Moves to the next item and returns it.
        /// </summary>
        public object Next()
        {
            // At the end this returns default(T) rather than throwing.
            MoveNext();
            return Current;
        }

        public void Reset()
        {
            index = -1;
            Current = default(T);
        }

        public void Dispose()
        {
        }

        T IEnumerator<T>.Current { get { return Current; } }

        object IEnumerator.Current { get { return Current; } }
    }
}
