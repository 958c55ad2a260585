using System;
using System.Collections.Generic;
using System.Globalization;
using dcp210L;

namespace dcp210R {
	/// <summary>String helpers of the expression runtime.</summary>
	internal static class RuntimeStringHelpers {
		/// <summary>Equal, ignoring case.</summary>
		internal static bool EqualsIgnoreCase(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>Null or empty.</summary>
		internal static bool IsNullOrEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}
	}
}
