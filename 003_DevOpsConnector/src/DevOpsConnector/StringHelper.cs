using System;

namespace DevOpsConnector {
	/// <summary>
	/// Substring and comparison helpers; u and Substring take a start and an end index (end not
	/// included), w the text from a start index.
	/// </summary>
	internal static class StringHelper {
		public static string w(string value, int start) {
			return value.Substring(start);
		}

		public static string u(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static string Substring(string value, int start, int end) {
			return value.Substring(start, end - start);
		}

		public static bool n(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static bool EqualsIgnoreCase(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static string[] P(string value, string separator) {
			return value == null ? new string[0] : value.Split(new[] { separator }, StringSplitOptions.None);
		}
	}
}
