using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using System;
using DevOpsConnector;

namespace cos210O {
	/// <summary>
	/// The part's list: the shared ItemList under the short names the part calls (RF the count,
	/// Pw the item at an index, J adds every item of another list).
	/// </summary>
	internal class gBj<T> : ItemList<T> {
		public gBj() : base() {
		}

		public gBj(int capacity) : base(capacity) {
		}

		public int RF() {
			return Count;
		}

		public T Pw(int index) {
			return this[index];
		}

		/// <summary>An enumerator over the items.</summary>
		public ListEnumerator<T> Rt() {
			return new ListEnumerator<T>(ToList());
		}

		public void J(gBj<T> items) {
			AddRange(items);
		}
	}
}
