using System;
using DevOpsConnector;

namespace dcp210L {
	/// <summary>
	/// The shared ItemList&lt;T&gt; under the name the views result uses for its rows: M() is the
	/// count, w(i) the item at i.
	/// </summary>
	internal class SQM<T> : ItemList<T> {
		public int M() {
			return GetCount();
		}

		public T w(int index) {
			return ItemAt(index);
		}
	}
}
