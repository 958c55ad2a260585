using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The comments of a sheet by cell key, kept in key order.
    /// </summary>
    internal sealed class CommentMap<K, TValue>
    {
        /// <summary>
        /// Keys must be comparable. A null key throws.
        /// </summary>
        private readonly SortedDictionary<K, TValue> items = new SortedDictionary<K, TValue>();

        /// <summary>
        /// Replaces the value of an existing key.
        /// </summary>
        public void Put(K key, TValue value) { items[key] = value; }

        /// <summary>
        /// A missing key gives default(TValue), which looks the same as a stored default. Use
        /// ContainsKey to tell them apart.
        /// </summary>
        public TValue Get(K key) { TValue value; return items.TryGetValue(key, out value) ? value : default(TValue); }

        public void Remove(K key) { items.Remove(key); }

        public int Count() { return items.Count; }

        public bool ContainsKey(K key) { return items.ContainsKey(key); }

        /// <summary>
        /// Returns a copy, so the map may change while the caller iterates it.
        /// </summary>
        public IEnumerable<TValue> GetValues() { return new List<TValue>(items.Values); }

        public void Clear() { items.Clear(); }
    }
}
