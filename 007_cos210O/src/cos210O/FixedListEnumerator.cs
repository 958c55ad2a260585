using System.Collections;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using System;
using System.Collections.Generic;

namespace cos210O {
	/// <summary>
	/// An enumerator over a fixed list: dB tells whether one more is left, dg returns it.
	/// </summary>
	internal class FixedListEnumerator {
		private readonly IList<object> items;
		private int position;

		public FixedListEnumerator(IList<object> items) {
			this.items = items;
		}

		public bool dB() {
			return position < items.Count;
		}

		public object dg() {
			return items[position++];
		}
	}
}
