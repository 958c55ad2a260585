using System;
using System.Collections.Generic;

namespace cos210O {
	/// <summary>
	/// A list indexed by nesting level: G() the count, G(i) the item at a level, p sets the item
	/// at a level (growing the list as needed).
	/// </summary>
	internal class LevelList<T> {
		private readonly List<T> items = new List<T>();

		public void Add(object item) {
			items.Add((T)item);
		}

		public void Clear() {
			items.Clear();
		}

		public bool Contains(object item) {
			return item is T && items.Contains((T)item);
		}

		public int G() {
			return items.Count;
		}

		public T G(int index) {
			return index < items.Count ? items[index] : default(T);
		}

		public void p(T item, int index) {
			while (items.Count <= index) {
				items.Add(default(T));
			}
			items[index] = item;
		}
	}
}
