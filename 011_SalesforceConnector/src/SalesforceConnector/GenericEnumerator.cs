using System.Collections.Generic;

namespace SalesforceConnector
{
    /// <summary>
    /// Walks an ItemList: MoveNext, Current, Dispose.
    /// </summary>
    internal class GenericEnumerator<T> : ItemEnumerator<T>
    {
        public GenericEnumerator(IList<T> items) : base(items)
        {
        }

        public GenericEnumerator<T> GetEnumerator() { return this; }

        public new T Current { get { return base.Current; } }
    }
}
