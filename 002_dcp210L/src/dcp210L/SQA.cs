using System;
using System.Collections.Generic;
using DevOpsConnector;

namespace dcp210L {
	/// <summary>
	/// The part's name for the shared ItemEnumerator&lt;T&gt;, the forward cursor that RtR.s() returns.
	/// </summary>
	public class SQA<T> : ItemEnumerator<T> {
		public SQA(IList<T> items) : base(items) {
		}

		public T get_Current() {
			return Current;
		}
	}
}
