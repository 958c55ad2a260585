using System;

namespace dcp210L {
	/// <summary>
	/// String helpers: case-blind equality and substrings.
	/// </summary>
	internal static class StringUtilities {
		public static bool EqualsIgnoreCase(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The characters from start up to (not including) end.</summary>
		public static string Substring(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string SubstringFrom(string value, int start) {
			return value.Substring(start);
		}
	}
}
