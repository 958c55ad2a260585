using System.Collections.Generic;

namespace ProviderMetadata
{
    /// <summary>
    /// A list of the part under the names its callers use: I is the count, E the item at an index.
    /// </summary>
    internal class CachedList<T> : ExpressionList<T>
    {
        public CachedList()
        {
        }

        public CachedList(IEnumerable<T> items) : base(items)
        {
        }

        public int I()
        {
            return Count;
        }

        /// <summary>Takes the item at the index out of the list and returns it.</summary>
        public T q(int index)
        {
            T item = this[index];
            RemoveAt(index);
            return item;
        }

        public T E(int index)
        {
            return this[index];
        }
    }
}
