using System.Collections.Generic;

namespace SharePointConnector
{
    /// <summary>
    /// Cookies or headers by name in any letter case: Wu puts, X gets (the default when missing).
    /// </summary>
    internal class KeyValueMap<K, V> : Dictionary<K, V>
    {
        public KeyValueMap() : base((IEqualityComparer<K>)(typeof(K) == typeof(string) ? (object)System.StringComparer.OrdinalIgnoreCase : EqualityComparer<K>.Default))
        {
        }

        public void Wu(K key, V value)
        {
            this[key] = value;
        }

        public V X(K key)
        {
            V value;
            return TryGetValue(key, out value) ? value : default(V);
        }
    }
}
