using System;
using System.Collections;
using System.Collections.Generic;

namespace DevOpsConnector
{
    /// <summary>
    /// Dictionary that keeps its keys in insertion order. Get returns default for a missing key.
    /// </summary>
    public class CacheDictionary<K, V> : IEnumerable<KeyValuePair<K, V>>, ICloneable
    {
        /// <summary>
        /// Every key in keys is in map, in first-insertion order; keys is what gives Count and
        /// order.
        /// </summary>
        private readonly Dictionary<K, V> map;
        private readonly List<K> keys = new List<K>();

        public CacheDictionary()
        {
            map = new Dictionary<K, V>();
        }

        public CacheDictionary(IEqualityComparer<K> comparer)
        {
            map = new Dictionary<K, V>(comparer);
        }

        public V this[K key]
        {
            get { return Get(key); }
            set { Put(key, value); }
        }

        public void Put(K key, V value)
        {
            // Overwriting keeps the key's first position and the spelling it was first stored
            // with.
            if (!map.ContainsKey(key))
            {
                keys.Add(key);
            }
            map[key] = value;
        }

        public void Add(K key, V value)
        {
            Put(key, value);
        }

        public V Get(K key)
        {
            V value;
            // A missing key gives default(V), like a stored default; use TryGetValue to tell them
            // apart.
            return map.TryGetValue(key, out value) ? value : default(V);
        }

        public bool TryGetValue(K key, out V value)
        {
            return map.TryGetValue(key, out value);
        }

        public bool ContainsKey(K key)
        {
            return map.ContainsKey(key);
        }

        public bool Remove(K key)
        {
            // List.Remove is linear in the key count and uses the key type's own equality.
            keys.Remove(key);
            return map.Remove(key);
        }

        public void Clear()
        {
            keys.Clear();
            map.Clear();
        }

        public int Size()
        {
            return keys.Count;
        }

        public int GetCount()
        {
            return keys.Count;
        }

        public int Count
        {
            get { return keys.Count; }
        }

        public ICollection<K> Keys
        {
            // A read-only live view: later Puts and Removes show through it.
            get { return keys.AsReadOnly(); }
        }

        public ICollection<V> Values
        {
            // A snapshot, built in key order when read.
            get { return keys.ConvertAll(k => map[k]); }
        }

        public ItemEnumerator<K> GetKeyEnumerator()
        {
            // Runs over the live key list, not a copy.
            return new ItemEnumerator<K>(keys);
        }

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            // Walks a copy of the keys: keys added during enumeration are not seen, and removing a
            // key not yet reached throws KeyNotFoundException.
            foreach (K key in keys.ToArray())
            {
                yield return new KeyValuePair<K, V>(key, map[key]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public virtual object Clone()
        {
            // The runtime type needs a parameterless constructor, so the copy uses the default key
            // comparer, not this one's. Values are shared, not cloned.
            CacheDictionary<K, V> copy = (CacheDictionary<K, V>)Activator.CreateInstance(GetType());
            foreach (K key in keys)
            {
                copy.Put(key, map[key]);
            }
            return copy;
        }
    }
}
