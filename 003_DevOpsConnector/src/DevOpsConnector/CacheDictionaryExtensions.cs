using System.Collections.Generic;

namespace DevOpsConnector
{
    /// <summary>
    /// The short names this part calls on CacheDictionary: c and G put, P and T get (null when
    /// absent), k counts, E and X walk the keys, GetKeys lists them.
    /// </summary>
    internal static class CacheDictionaryExtensions
    {
        /// <summary>Whether the key, given as an object, is present (its text for a string-keyed map).</summary>
        public static bool ContainsKey<V>(this CacheDictionary<string, V> dictionary, object key)
        {
            return key != null && dictionary.ContainsKey(key.ToString());
        }

        public static int k<K, V>(this CacheDictionary<K, V> dictionary)
        {
            return dictionary.Size();
        }

        public static void G(this ObjectDictionary dictionary, string key, object value)
        {
            dictionary.Put(key, value);
        }

        public static object T(this ObjectDictionary dictionary, object key)
        {
            return key == null ? null : dictionary.Get(key.ToString());
        }

        public static Enumerator2 X(this ObjectDictionary dictionary)
        {
            return new KeyList<string>(dictionary.Keys);
        }

        public static void c<K, V>(this CacheDictionary<K, V> dictionary, K key, V value)
        {
            dictionary.Put(key, value);
        }

        public static V P<K, V>(this CacheDictionary<K, V> dictionary, K key)
        {
            return dictionary.Get(key);
        }

        /// <summary>The number of entries.</summary>
        public static int GetSize<K, V>(this CacheDictionary<K, V> dictionary)
        {
            return dictionary.Size();
        }

        /// <summary>Removes the key (E with a key; E without one walks the keys).</summary>
        public static bool E<K, V>(this CacheDictionary<K, V> dictionary, K key)
        {
            return dictionary.Remove(key);
        }

        public static Enumerator2 E<K, V>(this CacheDictionary<K, V> dictionary)
        {
            return new KeyEnumerator(new List<K>(dictionary.Keys).ConvertAll(k => (object)k));
        }

        public static KeyList<K> GetKeys<K, V>(this CacheDictionary<K, V> dictionary)
        {
            return new KeyList<K>(dictionary.Keys);
        }

        public static void Set<K, V>(this CacheDictionary<K, V> dictionary, K key, V value)
        {
            dictionary.Put(key, value);
        }

        /// <summary>
        /// The keys, to walk as an Enumerator2 or a sequence.
        /// </summary>
        internal sealed class KeyList<K> : Enumerator2, IEnumerable<K>
        {
            private readonly List<K> keys;
            private int position = -1;

            public KeyList(IEnumerable<K> keys)
            {
                this.keys = new List<K>(keys);
            }

            public object GetCurrent() { return keys[position]; }
            public bool MoveNext() { position++; return position < keys.Count; }
            public bool HasNext() { return position + 1 < keys.Count; }
            public object Next() { MoveNext(); return position < keys.Count ? (object)keys[position] : null; }
            public IEnumerator<K> GetEnumerator() { return keys.GetEnumerator(); }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return keys.GetEnumerator(); }
        }

        private sealed class KeyEnumerator : Enumerator2
        {
            private readonly List<object> keys;
            private int position = -1;

            public KeyEnumerator(List<object> keys)
            {
                this.keys = keys;
            }

            public object GetCurrent()
            {
                return keys[position];
            }

            public bool MoveNext()
            {
                position++;
                return position < keys.Count;
            }

            public bool HasNext()
            {
                return position + 1 < keys.Count;
            }

            public object Next()
            {
                MoveNext();
                return position < keys.Count ? keys[position] : null;
            }
        }
    }

    /// <summary>
    /// Enumerator2's short names: Ur moves, UY reads the current item.
    /// </summary>
    internal static class Enumerator2Extensions
    {
        public static bool Ur(this Enumerator2 enumerator)
        {
            return enumerator.MoveNext();
        }

        public static object UY(this Enumerator2 enumerator)
        {
            return enumerator.GetCurrent();
        }
    }
}
