using System;
using System.Collections.Generic;

namespace dcp210L {
	/// <summary>
	/// A map ordered by a key comparer (Put puts, Get gets; a missing key reads as the default).
	/// </summary>
	internal class SortedMap<K, V> : SortedDictionary<K, V> {
		public SortedMap(IComparer<K> comparer) : base(comparer) {
		}

		public void Put(K key, V value) {
			this[key] = value;
		}

		public V Get(K key) {
			V value;
			return TryGetValue(key, out value) ? value : default(V);
		}
	}
}
