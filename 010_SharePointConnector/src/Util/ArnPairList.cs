using System.Collections.Generic;
using DevOpsConnector;

namespace SharePointConnector
{
    /// <summary>
    /// The part's indexed list (ARN pairs, column values, DOM nodes...): the shared ItemList with the
    /// part's own member names.
    /// </summary>
    public class ArnPairList<T> : ItemList<T>
    {
        public ArnPairList()
        {
        }

        public ArnPairList(IEnumerable<T> items) : base(items)
        {
        }

        /// <summary>Adds an item given untyped (XmlWriteOperation passes its inputs as objects).</summary>
        public void Add(object item)
        {
            base.Add((T)item);
        }

        /// <summary>The item at index.</summary>
        public T s(int index)
        {
            return this[index];
        }

        public T Get(int index)
        {
            return this[index];
        }

        /// <summary>The number of items.</summary>
        public int U()
        {
            return GetCount();
        }

        public int Size()
        {
            return GetCount();
        }

        public new int Count()
        {
            return base.Count;
        }

        /// <summary>Replaces the item at index.</summary>
        public void X(T value, int index)
        {
            this[index] = value;
        }

        /// <summary>Makes room for capacity items.</summary>
        public void J(int capacity)
        {
        }

        public void AddAll(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }

        public new object Clone()
        {
            return new ArnPairList<T>(this);
        }
        public void P(object arg0)
        {
            throw new System.NotImplementedException("ArnPairList.P");
        }
    }
}
