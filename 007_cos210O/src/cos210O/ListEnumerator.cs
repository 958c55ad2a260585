using System;
using System.Collections.Generic;
using DevOpsConnector;

namespace cos210O {
	/// <summary>
	/// An enumerator over a list, as the part walks its value lists (MoveNext, Current).
	/// </summary>
	internal class ListEnumerator<T> : ItemEnumerator<T> {
		public ListEnumerator(IList<T> items) : base(items) {
		}
	}
}
