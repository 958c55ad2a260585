using System;
using System.Collections.Generic;
using System.Globalization;
using dcp210L;

namespace dcp210R {
	/// <summary>An aggregate's running value, with the number of values added (n, s).</summary>
	internal class SSL : TypedValueWrapper {
		long count;

		public SSL(object value) : base(value) {
		}

		public SSL() : base(null) {
		}

		public void n() {
			count++;
		}

		public long s() {
			return count;
		}
	}
}
