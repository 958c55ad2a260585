using System;
using System.Collections.Generic;

namespace ProviderMetadata
{
    /// <summary>
    /// The dictionary of this part: the engine's CacheDictionary under the names the part calls.
    /// </summary>
    internal class ConnectionProperties<K, V> : DevOpsConnector.CacheDictionary<K, V>
    {
        public ConnectionProperties()
        {
        }

        public ConnectionProperties(IEqualityComparer<K> comparer) : base(comparer)
        {
        }

        /// <summary>Sets the value of the key.</summary>
        public void P(K key, V value)
        {
            Put(key, value);
        }

        /// <summary>True when the key, given as an object, is present.</summary>
        public bool ContainsKey(object key)
        {
            return key is K && base.ContainsKey((K)key);
        }

        public void Set(K key, V value)
        {
            Put(key, value);
        }

        /// <summary>The keys, in the order they were first set.</summary>
        public JsonEnumerator P()
        {
            return new JsonEnumerator(GetKeyEnumerator());
        }

        /// <summary>The value of the key, or the default when it is absent.</summary>
        public V HH(K key)
        {
            return Get(key);
        }

        /// <summary>The value of the key, or the default when it is absent.</summary>
        public V E(K key)
        {
            return Get(key);
        }
    }
}
