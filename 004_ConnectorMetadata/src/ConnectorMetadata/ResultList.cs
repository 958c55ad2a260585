using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A typed list read by position; Set grows it.
    /// </summary>
    internal class ResultList<T>
    {
        private readonly List<T> items = new List<T>();

        public void Add(T value) { items.Add(value); }

        public new int Count() { return items.Count; }

        /// <summary>
        /// Throws for an index past the end; only Set grows the list.
        /// </summary>
        public T Get(int index) { return items[index]; }

        public void Set(int index, T value)
        {
            while (items.Count <= index) items.Add(default(T));
            items[index] = value;
        }

        public void Clear() { items.Clear(); }

        public T[] ToArray() { return items.ToArray(); }
    }
}
