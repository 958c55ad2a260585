using System;
using System.Collections.Generic;
using DevOpsConnector;

namespace dcp210L {
	/// <summary>
	/// The part's name for the shared ItemList&lt;T&gt;: the same list, with the short member names
	/// that this part calls.
	/// </summary>
	public class RtR<T> : ItemList<T> {
		public RtR() {
		}

		public RtR(int capacity) : base(capacity) {
		}

		public RtR(IEnumerable<T> items) : base(items) {
		}

		public SQA<T> s() {
			return new SQA<T>(this);
		}

		public T[] h() {
			return ToArray();
		}

		public T IO(int index) {
			return ItemAt(index);
		}

		public T[] G(Type type) {
			return ToTypedArray(type);
		}

		public int Tf() {
			return GetCount();
		}

		public void A(ICollection<T> items) {
			AddRange(items);
		}

		/// <summary>Inserts an item at a position.</summary>
		public void M(int index, T item) {
			Insert(index, item);
		}
	}
}
