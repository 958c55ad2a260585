using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using System;
using DevOpsConnector;

namespace cos210O {
	/// <summary>
	/// The part's dictionary: the shared CacheDictionary under the short names the part calls
	/// (T and a put, n gets, p lists the keys).
	/// </summary>
	internal class gcY<K, V> : CacheDictionary<K, V> {
		public gcY() : base() {
		}

		public gcY(System.Collections.Generic.IEqualityComparer<K> comparer) : base(comparer) {
		}

		public bool ContainsKey(object key) {
			return key is K && base.ContainsKey((K)key);
		}

		public void T(K key, V value) {
			Put(key, value);
		}

		public void a(K key, V value) {
			Put(key, value);
		}

		public V n(K key) {
			return Get(key);
		}

		/// <summary>An enumerator over the keys.</summary>
		public FixedListEnumerator p() {
			return new FixedListEnumerator(new System.Collections.Generic.List<K>(Keys).ConvertAll(k => (object)k));
		}

		/// <summary>The number of entries.</summary>
		public int H() {
			return Count;
		}
	}
}
