using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using System;

namespace cos210O {
	/// <summary>
	/// An error after which the request may be sent again (a timed-out digest, a throttled call).
	/// </summary>
	internal class RetryableException : Exception {
		internal RetryableException(string message) : base(message) {
		}

		internal RetryableException(object message) : base(Convert.ToString(message)) {
		}
			public void U(int p0) {
		}
		public void b(int p0) {
		}
}
}
