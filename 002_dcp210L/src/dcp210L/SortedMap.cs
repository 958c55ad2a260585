using System;
using System.Collections.Generic;

namespace dcp210L {
	/// <summary>
	/// A map ordered by a key comparer (qz puts, Lk gets; a missing key reads as the default).
	/// </summary>
	internal class SortedMap<K, V> : SortedDictionary<K, V> {
		public SortedMap(IComparer<K> comparer) : base(comparer) {
		}

		public void qz(K key, V value) {
			this[key] = value;
		}

		public V Lk(K key) {
			V value;
			return TryGetValue(key, out value) ? value : default(V);
		}
	}
}
