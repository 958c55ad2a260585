using System.Collections.Generic;

namespace SalesforceConnector
{
    /// <summary>
    /// A dictionary whose string keys match in any letter case; reading a missing key gives the
    /// default value.
    /// </summary>
    internal class NameDictionary<K, V> : Dictionary<K, V>
    {
        public NameDictionary() : base(typeof(K) == typeof(string) ? (IEqualityComparer<K>)(object)System.StringComparer.OrdinalIgnoreCase : EqualityComparer<K>.Default)
        {
        }

        /// <summary>Sets the value of the key.</summary>
        public void Nv(K key, V value) { this[key] = value; }

        public void Set(K key, V value) { this[key] = value; }

        /// <summary>The value of the key, or the default.</summary>
        public V U(K key)
        {
            V value;
            return key != null && TryGetValue(key, out value) ? value : default(V);
        }

        public V Get(K key) { return U(key); }

        public void k(K key) { Remove(key); }

        public int j() { return Count; }

        public KeyEnumerator D() { return new KeyEnumerator(Keys); }

        public KeyEnumerator A() { return new KeyEnumerator(Keys); }
    }
}
