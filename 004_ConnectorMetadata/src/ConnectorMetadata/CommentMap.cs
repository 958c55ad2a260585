using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The comments of a sheet by cell key: V puts, s gets, l removes, o counts or tests a key,
    /// p lists the values, Y clears.
    /// </summary>
    internal sealed class CommentMap<K, TValue>
    {
        private readonly SortedDictionary<K, TValue> items = new SortedDictionary<K, TValue>();

        public void V(K key, TValue value) { items[key] = value; }

        public TValue s(K key) { TValue value; return items.TryGetValue(key, out value) ? value : default(TValue); }

        public void l(K key) { items.Remove(key); }

        public int o() { return items.Count; }

        public bool o(K key) { return items.ContainsKey(key); }

        public IEnumerable<TValue> p() { return new List<TValue>(items.Values); }

        public void Y() { items.Clear(); }
    }
}
