using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace DevOpsConnector {
	/// <summary>
	/// String, number and exception helpers the part calls everywhere. Names follow the callers.
	/// </summary>
	internal static class StringUtil {
		/// <summary>
		/// True for null or "".
		/// </summary>
		public static bool QL(string value) {
			return string.IsNullOrEmpty(value);
		}

		public static bool IsNullOrEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>
		/// Equal ignoring case; two nulls are equal.
		/// </summary>
		public static bool yr(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static bool EqualsIgnoreCase(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		public static bool yF(string a, string b) {
			return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Equal, case counting.
		/// </summary>
		public static bool yX(string a, string b) {
			return string.Equals(a, b, StringComparison.Ordinal);
		}

		public static bool AreEqual(string a, string b) {
			return string.Equals(a, b, StringComparison.Ordinal);
		}

		/// <summary>
		/// The value, or the fallback when the value is null or "".
		/// </summary>
		public static string yG(string value, string fallback) {
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		/// <summary>
		/// "true"/"yes"/"on"/"1" read as true, "false"/"no"/"off"/"0" as false; anything else,
		/// null included, gives the fallback.
		/// </summary>
		public static bool yc(string value, bool fallback) {
			if (value == null) return fallback;
			switch (value.Trim().ToLowerInvariant()) {
				case "true": case "yes": case "on": case "1": return true;
				case "false": case "no": case "off": case "0": return false;
				default: return fallback;
			}
		}

		public static bool ToBoolean(string value, bool fallback) {
			return yc(value, fallback);
		}

		/// <summary>
		/// The integer the text holds, or the fallback when it holds none.
		/// </summary>
		public static int P(string value, int fallback) {
			int result;
			return int.TryParse(value == null ? null : value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
		}

		/// <summary>
		/// The integer the text holds; text that holds none throws FormatException.
		/// </summary>
		public static int TD(string value) {
			return int.Parse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The text of an exception, as the errors the part raises show it.
		/// </summary>
		public static string LD(Exception error) {
			return error == null ? "" : error.Message;
		}

		public static string GetMessage(Exception error) {
			return LD(error);
		}

		/// <summary>
		/// "{0}"-style formatting in the invariant culture.
		/// </summary>
		public static string GI(string format, params object[] args) {
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		public static string Format(string format, params object[] args) {
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		public static string GU(string format, object arg) {
			return string.Format(CultureInfo.InvariantCulture, format, arg);
		}

		/// <summary>
		/// The text as written, less one pair of identifier quotes ([..], "..", `..`).
		/// </summary>
		public static string TB(string name) {
			if (name == null || name.Length < 2) return name;
			char first = name[0], last = name[name.Length - 1];
			if ((first == '[' && last == ']') || (first == '"' && last == '"') || (first == '`' && last == '`')) {
				return name.Substring(1, name.Length - 2);
			}
			return name;
		}

		/// <summary>
		/// Lower case, invariant culture; null stays null.
		/// </summary>
		public static string Tj(string value) {
			return value == null ? null : value.ToLowerInvariant();
		}

		/// <summary>
		/// The text of a value; null gives null.
		/// </summary>
		public static string Tz(object value) {
			return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Whether the array holds the value, ignoring case.
		/// </summary>
		public static bool yk(string[] values, string value) {
			return yM(values, value) > -1;
		}

		/// <summary>
		/// The index of the value in the array ignoring case, or -1.
		/// </summary>
		public static int yM(string[] values, string value) {
			if (values == null) return -1;
			for (int i = 0; i < values.Length; i++) {
				if (string.Equals(values[i], value, StringComparison.OrdinalIgnoreCase)) return i;
			}
			return -1;
		}

		public static int yM(ItemList<string> values, string value) {
			if (values == null) return -1;
			for (int i = 0; i < values.GetCount(); i++) {
				if (string.Equals(values.ItemAt(i), value, StringComparison.OrdinalIgnoreCase)) return i;
			}
			return -1;
		}

		/// <summary>
		/// The parts of the text between the separators; null gives an empty array.
		/// </summary>
		public static string[] ye(string value, string separator) {
			if (value == null) return new string[0];
			return value.Split(new[] { separator }, StringSplitOptions.None);
		}

		/// <summary>
		/// The parts of the text between the separators, trimmed when asked, empty parts left out
		/// when asked; null gives null.
		/// </summary>
		public static string[] D(string value, bool trim, string separator, bool dropEmpty) {
			if (value == null) return null;
			List<string> parts = new List<string>();
			foreach (string part in value.Split(new[] { separator }, StringSplitOptions.None)) {
				string item = trim ? part.Trim() : part;
				if (dropEmpty && item.Length == 0) continue;
				parts.Add(item);
			}
			return parts.ToArray();
		}

		/// <summary>
		/// Whether the text starts with, holds or ends with the part.
		/// </summary>
		public static bool oK(string value, string part, bool ignoreCase) {
			return value != null && part != null && value.StartsWith(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		public static bool oS(string value, string part, bool ignoreCase) {
			return value != null && part != null && value.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
		}

		public static bool oo(string value, string part, bool ignoreCase) {
			return value != null && part != null && value.EndsWith(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
		}

		/// <summary>
		/// Every occurrence of the old text replaced; null stays null.
		/// </summary>
		public static string om(string value, string oldText, string newText) {
			return value == null ? null : value.Replace(oldText, newText);
		}

		/// <summary>
		/// A new unique id.
		/// </summary>
		public static string h() {
			return Guid.NewGuid().ToString();
		}

		/// <summary>
		/// The two paths joined.
		/// </summary>
		public static string X(string folder, string name) {
			return Path.Combine(folder ?? "", name ?? "");
		}

		/// <summary>
		/// The numbered lines the part logs at open come from a hidden table: the lookup returns
		/// its key.
		/// </summary>
		public static string[] X(int key) {
			return new[] { key.ToString(CultureInfo.InvariantCulture) };
		}

		/// <summary>
		/// The text as UTF-8 bytes, and back.
		/// </summary>
		public static byte[] Lc(string value) {
			return Encoding.UTF8.GetBytes(value ?? "");
		}

		public static string LX(byte[] value) {
			return value == null ? null : Encoding.UTF8.GetString(value);
		}

		/// <summary>
		/// The bytes in base 64.
		/// </summary>
		public static string Qz(byte[] value) {
			return Convert.ToBase64String(value);
		}

		/// <summary>
		/// Whether the exception or one of its inner exceptions is of the type.
		/// </summary>
		public static bool bs(Exception error, Type type) {
			return FindCause(error, type) != null;
		}

		/// <summary>
		/// The first exception in the chain (the error itself, then its inner exceptions) that is
		/// of the type, or null.
		/// </summary>
		public static Exception FindCause(Exception error, Type type) {
			for (Exception e = error; e != null; e = e.InnerException) {
				if (type.IsInstanceOfType(e)) return e;
			}
			return null;
		}

		public static bool IsEmpty(string value) { return string.IsNullOrEmpty(value); }
		public static string DefaultIfEmpty(string value, string fallback) { return yG(value, fallback); }
		public static string FromBool(bool value) { return value ? "true" : "false"; }
		public static string TY(bool value) { return value ? "true" : "false"; }
		public static string ToUpper(string value) { return value == null ? null : value.ToUpperInvariant(); }
		public static string TrimStart(string value, char c) { return value == null ? null : value.TrimStart(c); }

		/// <summary>
		/// The text of a value; null stays null.
		/// </summary>
		public static string Tv(object value) { return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture); }
		public static string ToStringValue(object value) { return Tv(value); }
		public static string QP(long value) { return value.ToString(CultureInfo.InvariantCulture); }

		public static bool ParseBool(string value, bool fallback) { return yc(value, fallback); }
		public static bool ToBool(string value, bool fallback) { return yc(value, fallback); }
		public static bool Z(string value, bool fallback) { return yc(value, fallback); }
		public static int ParseInt(string value, int fallback) { return P(value, fallback); }
		public static int ToInt(string value, int fallback) { return P(value, fallback); }
		public static int ToInt32(string value, int fallback) { return P(value, fallback); }
		public static int O(string value, int fallback) { return P(value, fallback); }
		public static int KP(string value) { return P(value, 0); }

		public static long ToInt64(string value, long fallback) {
			long result;
			return long.TryParse(value == null ? null : value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : fallback;
		}

		public static double I(string value, double fallback) {
			double result;
			return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : fallback;
		}

		public static float n(string value, float fallback) {
			float result;
			return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : fallback;
		}

		/// <summary>
		/// Whether the text is a number.
		/// </summary>
		public static bool Lj(string value) {
			decimal result;
			return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
		}

		public static bool StartsWith(string value, string prefix, bool ignoreCase) { return oK(value, prefix, ignoreCase); }
		public static bool StartsWith(string value, string prefix) { return oK(value, prefix, false); }
		public static bool ContainsIgnoreCase(string value, string part) { return oS(value, part, true); }
		public static bool ContainsIgnoreCase(string[] values, string value) { return yM(values, value) > -1; }
		public static bool ContainsToken(string[] values, string value) { return yM(values, value) > -1; }
		public static int ys(string[] values, string value) { return yM(values, value); }

		public static bool Contains(string[] values, string value, bool ignoreCase) {
			if (values == null) return false;
			foreach (string item in values) {
				if (string.Equals(item, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) return true;
			}
			return false;
		}

		public static string[] Split(string value, string separator) { return ye(value, separator); }
		public static string[] Split(string value, char separator) { return value == null ? new string[0] : value.Split(separator); }
		public static string[] yZ(string value, char separator) { return Split(value, separator); }
		public static string[] Split(string value, bool trim, string separator) { return D(value, trim, separator, false) ?? new string[0]; }
		public static string[] oy(string value, bool trim, string separator) { return Split(value, trim, separator); }
		public static string[] SplitTrimmed(string value, bool trim, char separator) { return Split(value, trim, separator.ToString()); }
		public static string[] ou(string value, bool trim, char separator) { return Split(value, trim, separator.ToString()); }

		/// <summary>
		/// The values joined with the separator, empty ones left out when asked.
		/// </summary>
		public static string ox(string separator, string[] values, bool skipEmpty) {
			List<string> kept = new List<string>();
			foreach (string value in values) {
				if (skipEmpty && string.IsNullOrEmpty(value)) continue;
				kept.Add(value);
			}
			return string.Join(separator, kept.ToArray());
		}

		public static string Gb(string separator, ItemList<string> values) { return string.Join(separator, values.ToArray()); }

		public static ItemList<string> Ls(string[] values) {
			ItemList<string> list = new ItemList<string>();
			foreach (string value in values) list.Add(value);
			return list;
		}

		public static void GD(ItemList<string> list, string[] values) {
			if (values == null) return;
			foreach (string value in values) list.Add(value);
		}

		/// <summary>
		/// Every match of the regular expression replaced.
		/// </summary>
		public static string on(string value, string pattern, string replacement) {
			return value == null ? null : System.Text.RegularExpressions.Regex.Replace(value, pattern, replacement);
		}

		/// <summary>
		/// The name as a URL path segment.
		/// </summary>
		public static string QK(string value) { return Uri.EscapeDataString(value ?? ""); }

		/// <summary>
		/// The bytes as hexadecimal digits.
		/// </summary>
		public static string Qv(byte[] value) {
			StringBuilder sb = new StringBuilder();
			foreach (byte b in value) sb.Append(b.ToString("x2", CultureInfo.InvariantCulture));
			return sb.ToString();
		}

		public static string GetErrorMessage(Exception error) { return LD(error); }
		public static string GetExceptionMessage(Exception error) { return LD(error); }
		public static bool HasCause(Exception error, Type type) { return bs(error, type); }

		/// <summary>
		/// A new instance of the type (an operation named in a schema).
		/// </summary>
		public static object KH(Type type) { return Activator.CreateInstance(type); }

		/// <summary>
		/// The temp folder, as downloads use it.
		/// </summary>
		public static string R() { return Path.GetTempPath(); }

		/// <summary>
		/// Whether a file or folder exists at the path; whether the path is rooted; creates a
		/// folder; deletes a file.
		/// </summary>
		public static bool TT(string path) { return !string.IsNullOrEmpty(path) && (File.Exists(path) || Directory.Exists(path)); }
		public static bool TM(string path) { return !string.IsNullOrEmpty(path) && Path.IsPathRooted(path); }
		public static void v(string path) { Directory.CreateDirectory(path); }
		public static void Tu(string path) { if (File.Exists(path)) File.Delete(path); }

		/// <summary>
		/// Copies the attributes of one row into another; attributes the target already has are
		/// kept unless overwrite is set.
		/// </summary>
		public static void CopyValues(DataRow2 from, DataRow2 to, bool overwrite) {
			if (from == null || to == null) return;
			foreach (string name in from.GetNames()) {
				if (!overwrite && to.GetFieldCount(name) > 0) continue;
				string[] values = from.GetValues(name);
				for (int i = 0; i < values.Length; i++) to.pD(name, values[i], i);
			}
		}

		public static void oC(DataRow2 from, DataRow2 to, bool overwrite) { CopyValues(from, to, overwrite); }

		/// <summary>
		/// The scheme of a location ("file" for "file:///c:/x", "" for a plain path), the local
		/// path of a file URI, and a location with its %VARIABLES% expanded.
		/// </summary>
		public static string Ku(string location) {
			if (location == null) return "";
			int at = location.IndexOf("://", StringComparison.Ordinal);
			return at > 0 ? location.Substring(0, at).ToLowerInvariant() : "";
		}

		public static string L(string location) {
			Uri uri;
			return Uri.TryCreate(location, UriKind.Absolute, out uri) && uri.IsFile ? uri.LocalPath : location;
		}

		public static string Ka(string location) {
			return location == null ? null : Environment.ExpandEnvironmentVariables(location);
		}
	
		/// <summary>
		/// The date-time format parameter values are logged in.
		/// </summary>
		public const string N = "yyyy-MM-dd HH:mm:ss.fff";

		/// <summary>
		/// The error's message, with its inner errors' messages after it.
		/// </summary>
		public static string DescribeException(Exception error) {
			StringBuilder text = new StringBuilder();
			for (Exception e = error; e != null; e = e.InnerException) {
				if (text.Length > 0) text.Append(" ---> ");
				text.Append(e.Message);
			}
			return text.ToString();
		}

		/// <summary>
		/// The text without the leading run of the character ("@id" gives "id").
		/// </summary>
		public static string GT(string value, char prefix) {
			return value == null ? null : value.TrimStart(prefix);
		}

		public static Enumerator2 GetKeyEnumerator<K, V>(CacheDictionary<K, V> dictionary) {
			return dictionary.GetKeys();
		}

		/// <summary>
		/// A column name as the service names the field: its first letter in lower case
		/// ("ProjectId" gives "projectId").
		/// </summary>
		public static string NormalizeName(string name) {
			if (string.IsNullOrEmpty(name)) return name;
			return char.ToLowerInvariant(name[0]) + name.Substring(1);
		}

		/// <summary>
		/// The bytes in base 64 (QI), and base 64 text in its URL-safe form without padding (QW).
		/// </summary>
		public static string QI(byte[] value) {
			return Convert.ToBase64String(value ?? new byte[0]);
		}

		public static string QW(string base64) {
			return base64 == null ? null : base64.TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		/// <summary>
		/// The text's UTF-8 bytes in base 64.
		/// </summary>
		public static string QY(string value) {
			return QI(Lc(value));
		}

		/// <summary>
		/// A name usable as a table name: every character other than a letter, a digit or '_'
		/// becomes '_'.
		/// </summary>
		public static string Qs(string name) {
			if (name == null) return null;
			StringBuilder text = new StringBuilder(name.Length);
			foreach (char c in name) text.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
			return text.ToString();
		}

		/// <summary>
		/// A folder setting as a full path, environment variables expanded.
		/// </summary>
		public static string Te(string location) {
			string expanded = Ka(location);
			return string.IsNullOrEmpty(expanded) ? expanded : System.IO.Path.GetFullPath(expanded);
		}

		/// <summary>
		/// A property name as a key: lower case.
		/// </summary>
		public static string Tf(string name) {
			return name == null ? null : name.ToLowerInvariant();
		}

		/// <summary>
		/// The sub-folder of the location named by the schema.
		/// </summary>
		public static string b(string location, string schema, bool create) {
			string path = System.IO.Path.Combine(location ?? "", schema ?? "");
			if (create && !System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>
		/// Writes where the service's replies hold the error message and code into the settings
		/// row (paths separated by ';').
		/// </summary>
		public static void oI(DataRow2 settings, string[] messagePaths, string[] codePaths) {
			SetPaths(settings, "errorMessagePaths", messagePaths);
			SetPaths(settings, "errorCodePaths", codePaths);
		}

		/// <summary>
		/// Writes the response paths of a command into the settings row: error message and code,
		/// rows, row count, next page, filters, sorting and id. Unset paths are left out.
		/// </summary>
		public static void SetResponsePaths(DataRow2 settings, string[] messagePaths, string[] codePaths, string[] resultPaths, string[] countPaths, string pagingPath, string[] filterPaths, string[] sortPaths, string idPath) {
			oI(settings, messagePaths, codePaths);
			SetPaths(settings, "resultPaths", resultPaths);
			SetPaths(settings, "countPaths", countPaths);
			SetPaths(settings, "pagingPath", pagingPath == null ? null : new[] { pagingPath });
			SetPaths(settings, "filterPaths", filterPaths);
			SetPaths(settings, "sortPaths", sortPaths);
			SetPaths(settings, "idPath", idPath == null ? null : new[] { idPath });
		}

		private static void SetPaths(DataRow2 settings, string name, string[] paths) {
			if (settings != null && paths != null && paths.Length > 0) {
				settings.SetAttribute(name, string.Join(";", paths));
			}
		}
		internal static dynamic P(string a0) { throw new NotImplementedException("StringUtil.P"); }
		internal static dynamic q(string a0, int a1, string a2, int a3) { throw new NotImplementedException("StringUtil.q"); }
		internal static dynamic E(string a0, bool a1, char a2, bool a3, bool a4) { throw new NotImplementedException("StringUtil.E"); }
	}
}
