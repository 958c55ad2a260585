namespace SharePointDataProvider
{
    /// <summary>
    /// A dictionary of values by key (SchemaRegistry's scripts, document metadata); StringMap is the same map.
    /// </summary>
    internal class ColumnMap<TKey, TValue> : CacheDictionary<TKey, TValue>
    {
        /// <summary>Puts the value under the key.</summary>
        public void N(TKey key, TValue value)
        {
            Put(key, value);
        }

        /// <summary>The value under the key, or the default.</summary>
        public TValue l(TKey key)
        {
            return Get(key);
        }

        /// <summary>The number of entries.</summary>
        public int K()
        {
            return Count;
        }

        /// <summary>Walks the keys.</summary>
        public GroupEnumerator X()
        {
            return new GroupEnumerator(System.Linq.Enumerable.Select(Keys, k => System.Convert.ToString(k)));
        }
    }
}
