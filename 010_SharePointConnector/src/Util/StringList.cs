using System;
using System.Collections.Generic;

namespace SharePointConnector
{
    /// <summary>
    /// The part's list: the shared ItemList with the part's own member names.
    /// </summary>
    public class StringList<T> : DevOpsConnector.ItemList<T>
    {
        /// <summary>The number of items.</summary>
        public int QG()
        {
            return Count;
        }

        /// <summary>The number of items.</summary>
        public int mB()
        {
            return Count;
        }

        /// <summary>The item at index.</summary>
        public T Cf(int index)
        {
            return this[index];
        }

        /// <summary>The item at index.</summary>
        public T F(int index)
        {
            return this[index];
        }

        /// <summary>Replaces the item at index.</summary>
        public void P(int index, T value)
        {
            this[index] = value;
        }

        /// <summary>Adds an item.</summary>
        public void c(T item)
        {
            Add(item);
        }

        public ItemEnumerator<T> c()
        {
            return new ItemEnumerator<T>(this);
        }

        /// <summary>Adds every item of the other list.</summary>
        public void O(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }

        public IEnumerable<T> k()
        {
            return this;
        }

        /// <summary>The items as an array of the element type given.</summary>
        public T[] a(Type type)
        {
            return ToArray();
        }
        public SharePointConnector.ItemEnumerator<RSSBus.RSBItem> Iterator()
        {
            throw new System.NotImplementedException("StringList.Iterator");
        }
    }
}
