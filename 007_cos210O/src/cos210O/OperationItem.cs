using System;
using EvdeFen.Script;

namespace cos210O {
	/// <summary>
	/// An item of the operation engine: named attributes, some with several values
	/// ("header:name"). It is the shared script runtime's item under the part's short names.
	/// </summary>
	internal class OperationItem : ScriptItem {
		/// <summary>The attribute's value, or null.</summary>
		public string Fj(string name) {
			return GetAttr(name);
		}

		/// <summary>Sets the attribute to one value.</summary>
		public void RF(string name, string value) {
			SetAttr(name, value);
		}

		public void RF(string name, object value) {
			SetAttr(name, value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>Adds a value to the attribute.</summary>
		public void Rd(string name, string value) {
			AppendAttr(name, value);
		}

		/// <summary>Removes the attributes whose names match the pattern ("*" for all).</summary>
		public void dg(string pattern) {
			ClearAttrs(pattern);
		}

		/// <summary>Removes every attribute.</summary>
		public void dg() {
			ClearAttrs("*");
		}
	}
}
