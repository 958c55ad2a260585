using System;
using System.Collections.Generic;

namespace cos210O {
	/// <summary>
	/// One row of a listing, its values in order.
	/// </summary>
	internal class ListingRow {
		private readonly List<string> values = new List<string>();

		public void Add(string value) {
			values.Add(value);
		}

		public int Count {
			get { return values.Count; }
		}

		public string this[int index] {
			get { return index < values.Count ? values[index] : null; }
		}
	}
}
