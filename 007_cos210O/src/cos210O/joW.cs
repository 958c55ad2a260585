using System;
using System.Collections.Generic;
using DevOpsConnector;

namespace cos210O {
	/// <summary>
	/// An enumerator over a list, as the part walks its value lists (MoveNext, Current).
	/// </summary>
	internal class joW<T> : ItemEnumerator<T> {
		public joW(IList<T> items) : base(items) {
		}
	}
}
