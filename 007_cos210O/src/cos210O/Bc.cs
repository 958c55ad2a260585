using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace cos210O {
	/// <summary>
	/// String helpers of the part: comparisons, parsing with defaults, formatting, splitting and
	/// copying the attributes of one item into another.
	/// </summary>
	internal static class Bc {
		/// <summary>The key under which a connection property is stored: lower case, no spaces.</summary>
		public static string hg(string name) {
			return name == null ? null : name.Replace(" ", "").ToLowerInvariant();
		}

		/// <summary>Equals, ignoring case; two nulls are equal.</summary>
		public static bool DY(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static bool EE(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>The value as a boolean ("true", "yes", "1"), or the default when empty or not one.</summary>
		public static bool GetBoolean(string value, bool defaultValue) {
			if (string.IsNullOrEmpty(value)) {
				return defaultValue;
			}
			string v = value.Trim();
			if (v == "1" || DY(v, "true") || DY(v, "yes") || DY(v, "on")) {
				return true;
			}
			if (v == "0" || DY(v, "false") || DY(v, "no") || DY(v, "off")) {
				return false;
			}
			return defaultValue;
		}

		/// <summary>The value, or the default when it is null or empty.</summary>
		public static string Coalesce(string value, string defaultValue) {
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		/// <summary>The value as a long, or the default.</summary>
		public static long Da(string value, int defaultValue) {
			long result;
			return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>The value as a double, or the default.</summary>
		public static double n(string value, double defaultValue) {
			double result;
			return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>Whether the text is a number.</summary>
		public static bool hn(string value) {
			double result;
			return !string.IsNullOrEmpty(value) && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
		}

		/// <summary>The boolean as text ("True"/"False").</summary>
		public static string hw(bool value) {
			return value.ToString();
		}

		/// <summary>Whether text starts with prefix.</summary>
		public static bool p(string text, string prefix, bool ignoreCase) {
			return text != null && prefix != null && text.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>Whether text ends with suffix.</summary>
		public static bool s(string text, string suffix, bool ignoreCase) {
			return text != null && suffix != null && text.EndsWith(suffix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>Whether text contains part.</summary>
		public static bool T(string text, string part, bool ignoreCase) {
			return text != null && part != null && text.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		/// <summary>Whether the list holds the value.</summary>
		public static bool Z(string[] values, string value, bool ignoreCase) {
			if (values == null || value == null) {
				return false;
			}
			foreach (string v in values) {
				if (string.Equals(v, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>Compares a from index aStart with b from index bStart, ignoring case.</summary>
		public static bool k(string a, int aStart, string b, int bStart) {
			if (a == null || b == null || a.Length < aStart || b.Length < bStart) {
				return false;
			}
			return DY(a.Substring(aStart), b.Substring(bStart));
		}

		/// <summary>Replaces every occurrence of find by replacement.</summary>
		public static string DV(string text, string find, string replacement) {
			return text == null || string.IsNullOrEmpty(find) ? text : text.Replace(find, replacement);
		}

		/// <summary>Splits on the separator, dropping empty parts.</summary>
		public static string[] Qa(string text, string separator) {
			if (string.IsNullOrEmpty(text)) {
				return new string[0];
			}
			return text.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>Splits on the separator, trimming each part when trim is set and dropping empty parts when dropEmpty is set.</summary>
		public static string[] p(string text, bool trim, string separator, bool dropEmpty) {
			List<string> parts = new List<string>();
			if (!string.IsNullOrEmpty(text)) {
				foreach (string part in text.Split(new string[] { separator }, StringSplitOptions.None)) {
					string p = trim ? part.Trim() : part;
					if (!dropEmpty || p.Length > 0) {
						parts.Add(p);
					}
				}
			}
			return parts.ToArray();
		}

		/// <summary>String.Format with the invariant culture.</summary>
		public static string QL(string format, string arg) {
			return string.Format(CultureInfo.InvariantCulture, format, arg);
		}

		public static string QH(string format, string[] args) {
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		/// <summary>Throws the message as an error when the value is null or empty.</summary>
		public static void OB(string value, string message) {
			if (string.IsNullOrEmpty(value)) {
				throw new Uz("500", message);
			}
		}

		/// <summary>The message of an error, with that of its first inner error.</summary>
		public static string oV(Exception error) {
			if (error == null) {
				return "";
			}
			return error.Message;
		}

		/// <summary>The name escaped for a URL path or query.</summary>
		public static string Eo(string name) {
			return name == null ? null : Uri.EscapeDataString(name);
		}

		/// <summary>The simple form of a name: letters, digits and underscores only.</summary>
		public static string Ex(string name) {
			if (name == null) {
				return null;
			}
			StringBuilder simple = new StringBuilder();
			foreach (char c in name) {
				if (char.IsLetterOrDigit(c) || c == '_') {
					simple.Append(c);
				}
			}
			return simple.ToString();
		}

		/// <summary>The site address of a URL: the URL without its trailing slash.</summary>
		public static string Dn(string url, bool trimSlash) {
			if (url == null) {
				return null;
			}
			return trimSlash ? url.TrimEnd('/') : url;
		}

		public static gBj<string> ox(string[] values) {
			gBj<string> list = new gBj<string>();
			if (values != null) {
				foreach (string v in values) {
					list.Add(v);
				}
			}
			return list;
		}

		public static string[] oJ(gBj<string> values) {
			return values == null ? new string[0] : values.ToArray();
		}

		/// <summary>Copies the attributes of source into target; existing values are kept unless overwrite is set.</summary>
		public static void CopyAttributes(OperationItem source, OperationItem target, bool overwrite) {
			if (source == null || target == null) {
				return;
			}
			foreach (string name in source.ListAttrs()) {
				if (overwrite || string.IsNullOrEmpty(target.GetAttr(name))) {
					target.SetAttr(name, source.GetAttr(name));
				}
			}
		}

		/// <summary>The attributes of the item whose names match the pattern ("param:*"), as name and value.</summary>
		public static gcY<string, string> Oa(OperationItem item, string pattern) {
			gcY<string, string> values = new gcY<string, string>();
			if (item != null) {
				foreach (string name in item.ListAttrs(pattern)) {
					values.T(name, item.GetAttr(name));
				}
			}
			return values;
		}
	}
}
