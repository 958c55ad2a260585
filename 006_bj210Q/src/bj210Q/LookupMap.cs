using System;
using System.Collections.Generic;
using System.Linq;

namespace bj210Q {
    /// <summary>A map; string keys compare without case. Get returns null for a missing key.</summary>
    class LookupMap<K, V> {
        /// <summary>
        /// For string keys the comparer ignores case, so Put with "Key" and then "KEY" replaces one
        /// entry.
        /// </summary>
        private readonly Dictionary<K, V> map = typeof(K) == typeof(string)
            ? new Dictionary<K, V>((IEqualityComparer<K>)StringComparer.OrdinalIgnoreCase)
            : new Dictionary<K, V>();
        private readonly List<K> order = new List<K>();
        /// <summary>
        /// order records only the first insertion, so GetKeys keeps first-seen order after a value
        /// is replaced.
        /// </summary>
        public void Put(K key, V value) { if (!map.ContainsKey(key)) { order.Add(key); } map[key] = value; }
        /// <summary>
        /// A null key returns the default value instead of throwing.
        /// </summary>
        public V Get(K key) { V value; return key != null && map.TryGetValue(key, out value) ? value : default(V); }
        public int GetCount() { return map.Count; }
        public kqn GetKeys() { return new kqn(order.Cast<object>().ToArray()); }
    }
}
