using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A list of objects: Add, s (count), X (get by position).
    /// </summary>
    internal sealed class WtW
    {
        private readonly List<object> items = new List<object>();

        public void Add(object value) { items.Add(value); }

        public int s() { return items.Count; }

        public object X(int index) { return items[index]; }

        public void V(int index) { items.RemoveAt(index); }

        public void Clear() { items.Clear(); }
    }
}
