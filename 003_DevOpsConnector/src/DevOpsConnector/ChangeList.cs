using System;
using System.Collections;
using System.Collections.Generic;

namespace DevOpsConnector {
	/// <summary>
	/// A growable list of untyped values: the values of one row, or a list of records such as
	/// type mappings. n() and Count() give its size; q(i), h(i), GetItem(i) and GetAt(i) read item
	/// i (GetAt gives null past the end), SetAt writes it, growing the list with nulls.
	/// </summary>
	internal class ChangeList : IEnumerable, ICloneable {
		private List<object> items = new List<object>();

		public int Capacity {
			get { return items.Capacity; }
			set { items.Capacity = Math.Max(value, items.Count); }
		}

		public void Add(object value) { items.Add(value); }
		public int n() { return items.Count; }
		public int Count() { return items.Count; }
		public object q(int index) { return items[index]; }
		public object h(int index) { return items[index]; }
		public object GetItem(int index) { return items[index]; }
		public object GetAt(int index) { return index >= 0 && index < items.Count ? items[index] : null; }

		public void SetAt(int index, object value) {
			while (items.Count <= index) items.Add(null);
			items[index] = value;
		}

		public void EnsureCapacity(int capacity) {
			if (items.Capacity < capacity) items.Capacity = capacity;
		}

		/// <summary>
		/// Sorts the values in their natural order (strings ordinally).
		/// </summary>
		public void Sort() {
			items.Sort((a, b) => a is string && b is string ? string.CompareOrdinal((string)a, (string)b) : Comparer.Default.Compare(a, b));
		}

		public object Clone() {
			ChangeList copy = new ChangeList();
			copy.items = new List<object>(items);
			return copy;
		}

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}
}
