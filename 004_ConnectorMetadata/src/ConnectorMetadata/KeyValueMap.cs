using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A dictionary used as a name-to-type registry.
    /// </summary>
    internal class KeyValueMap<K, V> : Dictionary<K, V>
    {
        public void Put(K key, V value) { this[key] = value; }

        public V Get(K key) { V value; return TryGetValue(key, out value) ? value : default(V); }
    }
}
