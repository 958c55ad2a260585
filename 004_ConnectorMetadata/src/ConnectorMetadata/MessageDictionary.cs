using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A dictionary whose getters give the default value for a missing key.
    /// </summary>
    internal class MessageDictionary<K, V> : Dictionary<K, V>
    {
        public void Put(K key, V value) { this[key] = value; }

        public V Get(K key) { V value; return TryGetValue(key, out value) ? value : default(V); }

        public ItemEnumerator GetKeys() { return new ItemEnumerator(new List<K>(Keys)); }
    }
}
