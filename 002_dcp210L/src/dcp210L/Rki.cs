using System;
using System.Collections.Generic;
using DevOpsConnector;

namespace dcp210L {
	/// <summary>
	/// The part's name for the shared CacheDictionary&lt;K,V&gt;: the same insertion-ordered map,
	/// with the short member names that this part calls.
	/// </summary>
	public class Rki<K, V> : CacheDictionary<K, V> {
		public Rki() {
		}

		public Rki(IEqualityComparer<K> comparer) : base(comparer) {
		}

		public void d(K key, V value) {
			Put(key, value);
		}

		public void y(K key, V value) {
			Put(key, value);
		}

		public V U(K key) {
			return Get(key);
		}

		public int F() {
			return GetCount();
		}

		/// <summary>A cursor over the keys, in the order they were first put.</summary>
		public SQQ b() {
			return new SQQ(new List<K>(Keys).GetEnumerator());
		}
	}
}
