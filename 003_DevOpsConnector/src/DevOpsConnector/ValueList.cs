using System;
using System.Collections;
using System.Collections.Generic;

namespace DevOpsConnector {
	/// <summary>
	/// A growable typed list: h()/GetCount() give its size, q(i)/Get(i) read item i, Set(value, i)
	/// writes it, u(i) removes it, n()/ToArray() copy it out.
	/// </summary>
	internal class ValueList<T> : IEnumerable<T> {
		private readonly List<T> items = new List<T>();

		public void Add(T value) { items.Add(value); }
		public int h() { return items.Count; }
		public int GetCount() { return items.Count; }
		public T q(int index) { return items[index]; }
		public T Get(int index) { return items[index]; }
		public void Set(T value, int index) { items[index] = value; }
		public void u(int index) { items.RemoveAt(index); }
		public void Clear() { items.Clear(); }
		public T[] n() { return items.ToArray(); }
		public T[] ToArray() { return items.ToArray(); }
		public void Sort(Comparison<T> comparison) { items.Sort(comparison); }
		public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}
}
