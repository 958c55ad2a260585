using System;
using System.Collections;

namespace dcp210L {
	/// <summary>
	/// Information on the result of a statement, by name (Success, ErrorMessage, key columns).
	/// </summary>
	internal sealed class StatementResultInfo : Hashtable {
		public void Tj(string name, string value) {
			this[name] = value;
		}
	}
}
