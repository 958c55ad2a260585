using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A list of objects: Add, Count, Get (by position), RemoveAt.
    /// </summary>
    internal sealed class ObjectArrayList
    {
        private readonly List<object> items = new List<object>();

        public void Add(object value) { items.Add(value); }

        public int Count() { return items.Count; }

        public object Get(int index) { return items[index]; }

        public void RemoveAt(int index) { items.RemoveAt(index); }

        public void Clear() { items.Clear(); }
    }
}
