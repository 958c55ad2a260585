using System.Collections.Generic;

namespace SalesforceConnector
{
    /// <summary>
    /// A plain list: n() is the count, D(i), f(i) and Get(i) the item at a position.
    /// </summary>
    internal class ObjectList<T> : List<T>
    {
        public int n() { return Count; }

        public T D(int index) { return this[index]; }

        public T f(int index) { return this[index]; }

        public T Get(int index) { return this[index]; }

        public void Sort(System.Collections.IComparer comparer) { Sort((a, b) => comparer.Compare(a, b)); }
    }
}
