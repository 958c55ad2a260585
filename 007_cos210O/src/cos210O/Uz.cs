using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using System;

namespace cos210O {
	/// <summary>
	/// An error with a code beside its message ("500", "rsb:StrFormat", an HTTP status...).
	/// </summary>
	internal class Uz : Exception {
		private readonly string code;

		internal Uz(string code, string message) : base(message) {
			this.code = code;
		}

		internal Uz(string code, object message) : base(Convert.ToString(message)) {
			this.code = code;
		}

		/// <summary>The code.</summary>
		public string H() {
			return code;
		}

		/// <summary>The message.</summary>
		public string X() {
			return Message;
		}
	}
}
