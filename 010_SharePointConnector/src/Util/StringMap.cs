using System.Collections.Generic;

namespace SharePointConnector
{
    /// <summary>
    /// The part's map, keeping its keys in the order they were first put.
    /// </summary>
    public class StringMap<K, V> : Dictionary<K, V>
    {
        private readonly List<K> order = new List<K>();

        public StringMap()
        {
        }

        public StringMap(IEqualityComparer<K> comparer) : base(comparer)
        {
        }

        /// <summary>Whether the key (given untyped) is in the map.</summary>
        public bool ContainsKey(object key)
        {
            return key is K && base.ContainsKey((K)key);
        }

        /// <summary>Puts the value under the key, replacing any value it had; returns the value put.</summary>
        public virtual V Wu(K key, V value)
        {
            if (!ContainsKey(key))
            {
                order.Add(key);
            }
            base[key] = value;
            return value;
        }

        public void Put(K key, V value)
        {
            Wu(key, value);
        }

        public void Set(K key, V value)
        {
            Wu(key, value);
        }

        public new void Add(K key, V value)
        {
            Wu(key, value);
        }

        /// <summary>The value under the key, or the default when there is none.</summary>
        public V X(K key)
        {
            V value;
            return key != null && TryGetValue(key, out value) ? value : default(V);
        }

        public V Get(K key)
        {
            return X(key);
        }

        public V GetValue(K key)
        {
            return X(key);
        }

        /// <summary>Removes the key.</summary>
        public void c(K key)
        {
            if (Remove(key))
            {
                order.Remove(key);
            }
        }

        public new void Clear()
        {
            base.Clear();
            order.Clear();
        }

        /// <summary>The number of keys.</summary>
        public int P()
        {
            return Count;
        }

        /// <summary>The keys in the order they were put.</summary>
        public KeyEnumerator M()
        {
            return new KeyEnumerator(order);
        }

        /// <summary>The keys in the order they were put.</summary>
        public IEnumerable<K> g()
        {
            return new List<K>(order);
        }
    }
}
