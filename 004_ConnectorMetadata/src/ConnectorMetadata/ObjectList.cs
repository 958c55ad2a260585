using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A growable list of objects read by position.
    /// </summary>
    internal class ObjectList
    {
        private readonly List<object> items;

        public ObjectList() { items = new List<object>(); }

        public ObjectList(int capacity) { items = new List<object>(capacity); }

        public void Add(object value) { items.Add(value); }

        public int Count() { return items.Count; }

        /// <summary>The last item (the top of the stack).</summary>
        public object Peek() { return items[items.Count - 1]; }

        /// <summary>Adds an item at the end (pushes it).</summary>
        public void Push(object value) { items.Add(value); }

        public void Clear() { items.Clear(); }

        public object Get(int index) { return items[index]; }

        /// <summary>Sets the slot, growing the list with nulls when the index is past its end.</summary>
        public void Set(int index, object value)
        {
            while (items.Count <= index) items.Add(null);
            items[index] = value;
        }

        public void SetCount(int count)
        {
            while (items.Count < count) items.Add(null);
            if (items.Count > count) items.RemoveRange(count, items.Count - count);
        }

        public bool Contains(object value) { return items.Contains(value); }

        public object[] ToArray() { return items.ToArray(); }
    }
}
