using System;
using System.Collections;

namespace dcp210L {
	/// <summary>
	/// An untyped forward cursor: YO() moves to the next item, YH() reads it.
	/// </summary>
	public class SQQ {
		readonly IEnumerator items;

		public SQQ(IEnumerator items) {
			this.items = items;
		}

		public bool YO() {
			return items.MoveNext();
		}

		public object YH() {
			return items.Current;
		}
	}
}
