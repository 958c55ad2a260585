using System;
using System.Globalization;
using System.Text;

namespace dcp210L {
	/// <summary>
	/// String helpers: comparisons, parsing with defaults, and the key form of property names.
	/// </summary>
	internal static class tZ {
		/// <summary>Equal, ignoring case.</summary>
		public static bool sU(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>A boolean (true/false, yes/no, 1/0), or the default when empty or unreadable.</summary>
		public static bool sh(string value, bool defaultValue) {
			if (string.IsNullOrEmpty(value)) {
				return defaultValue;
			}
			string s = value.Trim();
			if (s == "1" || sU(s, "true") || sU(s, "yes")) {
				return true;
			}
			if (s == "0" || sU(s, "false") || sU(s, "no")) {
				return false;
			}
			return defaultValue;
		}

		public static bool JS(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>An integer, or the default when empty or unreadable.</summary>
		public static int sx(string value, int defaultValue) {
			int result;
			return value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>Whether a, from index i, equals b, from index j, ignoring case.</summary>
		public static bool a(string a, int i, string b, int j) {
			if (a == null || b == null || a.Length < i || b.Length < j) {
				return false;
			}
			return sU(a.Substring(i), b.Substring(j));
		}

		/// <summary>Whether value starts with prefix.</summary>
		public static bool p(string value, string prefix, bool ignoreCase) {
			return value != null && prefix != null && value.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>The key form of a property name: lower case, without spaces.</summary>
		public static string JC(string name) {
			return name == null ? null : name.Replace(" ", "").ToLowerInvariant();
		}

		public static byte[] xj(string value, string encoding) {
			return Encoding.GetEncoding(encoding).GetBytes(value);
		}

		public static string QX(byte[] data) {
			return Convert.ToBase64String(data);
		}

		public static byte[] QP(string text) {
			return Convert.FromBase64String(text);
		}

		/// <summary>Whether the array holds the value.</summary>
		public static bool D(string[] values, string value, bool ignoreCase) {
			foreach (string s in values) {
				if (string.Equals(s, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) {
					return true;
				}
			}
			return false;
		}

		public static string QB(string value) {
			return value == null ? null : value.Trim();
		}

		public static string JR(object value) {
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
