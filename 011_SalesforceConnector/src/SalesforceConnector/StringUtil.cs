using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SalesforceConnector
{
    /// <summary>
    /// String, number, file and row helpers used across the part.
    /// </summary>
    internal static class StringUtil
    {
        /// <summary>True when the text is null or empty.</summary>
        public static bool IsNullOrEmpty(string value) { return string.IsNullOrEmpty(value); }

        /// <summary>
        /// Same test as IsNullOrEmpty.
        /// </summary>
        public static bool IsEmpty(string value) { return string.IsNullOrEmpty(value); }

        public static string UCase(string value) { return value == null ? null : value.ToUpperInvariant(); }

        /// <summary>Equal, ignoring letter case; two nulls are equal.</summary>
        public static bool EqualsIgnoreCase(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

        public static bool QM(string a, string b) { return EqualsIgnoreCase(a, b); }

        public static bool ifStringsMatchIC(string a, string b) { return EqualsIgnoreCase(a, b); }

        public static bool StartsWith(string value, string prefix, bool caseSensitive)
        {
            // A null value or prefix gives false rather than an exception.
            return value != null && prefix != null && value.StartsWith(prefix, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The text as a boolean ("true", "yes", "1", "on"); the default when empty or not a boolean.</summary>
        public static bool GetBoolean(string value, bool defaultValue)
        {
            if (string.IsNullOrEmpty(value)) return defaultValue;
            // The text is trimmed and lower-cased first, so " Yes " is true. Anything else, e.g.
            // "2", gives the default.
            switch (value.Trim().ToLowerInvariant())
            {
                case "true": case "yes": case "1": case "on": return true;
                case "false": case "no": case "0": case "off": return false;
                default: return defaultValue;
            }
        }

        public static bool QY(string value, bool defaultValue) { return GetBoolean(value, defaultValue); }

        public static string dB(bool value) { return value ? "true" : "false"; }

        /// <summary>The text as an integer; the default when empty or not a number.</summary>
        public static int GetInteger(string value, int defaultValue)
        {
            int result;
            // Parsed with the invariant culture and NumberStyles.Integer, so "1,000" or a value
            // outside Int32 gives the default. Surrounding spaces and a sign are allowed.
            return value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static bool cK(string value)
        {
            int result;
            // Same parse rule as GetInteger, without the value.
            return value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
        }

        public static int cX(string value) { return GetInteger(value, 0); }

        /// <summary>
        /// The "R" format with the invariant culture gives text that parses back to the same double
        /// and always uses a dot, e.g. 0.1 gives "0.1".
        /// </summary>
        public static string dp(double value) { return value.ToString("R", CultureInfo.InvariantCulture); }

        /// <summary>
        /// Invariant culture, so numbers and dates do not follow the machine's culture.
        /// </summary>
        public static string ToText(object value) { return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture); }

        /// <summary>The value, or the fallback when the value is null or empty.</summary>
        public static string Coalesce(string value, string fallback) { return string.IsNullOrEmpty(value) ? fallback : value; }

        /// <summary>
        /// null becomes "" rather than null.
        /// </summary>
        public static string cu(string value) { return value == null ? "" : value.Trim(); }

        /// <summary>The message of the exception.</summary>
        public static string GetErrorMessage(Exception ex) { return ex == null ? "" : ex.Message; }

        /// <summary>Splits the text on the separator.</summary>
        public static string[] dL(string value, string separator)
        {
            // Empty parts are kept: "a,,b" gives three parts with an empty middle. null gives an
            // empty array.
            return value == null ? new string[0] : value.Split(new string[] { separator }, StringSplitOptions.None);
        }

        /// <summary>The text as a SOQL string literal body: quotes and backslashes escaped.</summary>
        public static string dL(string value) { return value == null ? "" : value.Replace("\\", "\\\\").Replace("'", "\\'"); }

        /// <summary>Joins the values with the separator.</summary>
        public static string dL(IEnumerable<string> values, string separator)
        {
            return values == null ? "" : string.Join(separator, values);
        }

        public static string dn(string separator, IEnumerable<string> values) { return dL(values, separator); }

        /// <summary>
        /// null gives an empty array.
        /// </summary>
        public static string[] dY(string value, char separator) { return value == null ? new string[0] : value.Split(separator); }

        /// <summary>Splits on the separator, trimming each part when asked; null for empty text.</summary>
        public static string[] Yi(string value, bool trim, string separator)
        {
            // Empty text gives null, not an empty array as dL and dY do, so callers must check for
            // null.
            if (string.IsNullOrEmpty(value)) return null;
            string[] parts = value.Split(new string[] { separator }, StringSplitOptions.None);
            return trim ? parts.Select(p => p.Trim()).ToArray() : parts;
        }

        public static string[] YJ(string value, bool trim, char separator)
        {
            return Yi(value, trim, separator.ToString());
        }

        /// <summary>The comma-separated parts, lower-cased when asked.</summary>
        public static string[] dK(string value, bool lowerCase)
        {
            if (value == null) return new string[0];
            // Parts are always trimmed and then lower-cased when asked, e.g. "A, B" gives "A","B".
            // null gives an empty array.
            string[] parts = value.Split(',').Select(p => p.Trim()).ToArray();
            return lowerCase ? parts.Select(p => p.ToLowerInvariant()).ToArray() : parts;
        }

        public static ItemList<string> AG(string[] values)
        {
            ItemList<string> list = new ItemList<string>();
            // values must not be null.
            foreach (string value in values) list.Add(value);
            return list;
        }

        public static ObjectList<string> Af(string[] values)
        {
            ObjectList<string> list = new ObjectList<string>();
            // Parts are trimmed and blank ones dropped, e.g. "a ", " ", "b" gives "a","b". null
            // gives an empty list.
            if (values != null) list.AddRange(values.Select(v => v.Trim()).Where(v => v.Length > 0));
            return list;
        }

        public static string[] AJ(ItemList<string> values)
        {
            string[] result = new string[values.GetCount()];
            for (int i = 0; i < result.Length; i++) result[i] = values.ItemAt(i);
            return result;
        }

        public static void dC(ItemList<string> list, string[] values)
        {
            foreach (string value in values) list.Add(value);
        }

        /// <summary>
        /// This is a shallow copy, so the caller may change the result without touching the source
        /// array.
        /// </summary>
        public static string[] AX(string[] values) { return values == null ? new string[0] : (string[])values.Clone(); }

        public static string[] cw(IEnumerable<string> values) { return values.ToArray(); }

        public static T[] cm<T>(IDictionary dictionary) { return dictionary.Keys.Cast<T>().ToArray(); }

        public static K[] QB<K, V>(NameDictionary<K, V> dictionary, bool sorted)
        {
            K[] keys = dictionary.Keys.ToArray();
            // Array.Sort uses K's default comparer, so string keys sort by the current culture.
            if (sorted) Array.Sort(keys);
            return keys;
        }

        public static KeyEnumerator ps<K, V>(NameDictionary<K, V> dictionary) { return new KeyEnumerator(dictionary.Keys); }

        public static KeyEnumerator pR<K, V>(NameDictionary<K, V> dictionary) { return new KeyEnumerator(dictionary.Keys); }

        /// <summary>The index of the value in the array, ignoring letter case; -1 when absent.</summary>
        public static int Qa(string[] values, string value)
        {
            // values must not be null. The first match wins.
            for (int i = 0; i < values.Length; i++) if (EqualsIgnoreCase(values[i], value)) return i;
            return -1;
        }

        public static bool YP(string[] values, string value, bool ignoreCase)
        {
            foreach (string item in values)
                if (ignoreCase ? EqualsIgnoreCase(item, value) : item == value) return true;
            return false;
        }

        /// <summary>True when the text holds the part.</summary>
        public static bool Yx(string value, string part, bool ignoreCase)
        {
            return value != null && part != null && value.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
        }

        public static bool ct(char c) { return char.IsLetter(c); }

        public static string YQ(string value, string oldValue, string newValue) { return value == null ? null : value.Replace(oldValue, newValue); }

        /// <summary>
        /// The pattern is a regular expression, and the replacement may use $1-style group
        /// references.
        /// </summary>
        public static string YG(string value, string pattern, string replacement) { return value == null ? null : Regex.Replace(value, pattern, replacement); }

        public static string RegexReplace(string value, string pattern, string replacement) { return YG(value, pattern, replacement); }

        public static string dH(string format, params object[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }

        public static string dV(string format, params string[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }

        /// <summary>XML-escapes the text.</summary>
        public static string XmlEscape(string value) { return value == null ? "" : System.Security.SecurityElement.Escape(value); }

        /// <summary>
        /// CR is dropped and LF becomes a space, so "a\r\nb" becomes "a b".
        /// </summary>
        public static string dG(string value) { return value == null ? "" : value.Replace("\r", "").Replace("\n", " "); }

        /// <summary>The column name as a schema attribute name: spaces and dots become underscores.</summary>
        public static string YF(string value, bool lowerCase, bool escape)
        {
            string name = value == null ? "" : value;
            if (lowerCase) name = name.ToLowerInvariant();
            return escape ? XmlEscape(name) : name;
        }

        public static string dc(int level) { return level.ToString(CultureInfo.InvariantCulture); }

        /// <summary>
        /// Null or empty text gives an empty array. Malformed text throws FormatException.
        /// </summary>
        public static byte[] AR(string base64) { return string.IsNullOrEmpty(base64) ? new byte[0] : Convert.FromBase64String(base64); }

        public static string AA(byte[] data) { return data == null ? "" : Convert.ToBase64String(data); }

        /// <summary>Throws when the text is not base64.</summary>
        public static void Ac(string base64) { Convert.FromBase64String(base64); }

        /// <summary>The name without characters a file name cannot hold.</summary>
        public static string L(string name)
        {
            if (name == null) return "";
            // Each invalid character becomes '_'. The invalid set depends on the operating system.
            foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            return name;
        }

        public static string M(string folder, string name) { return Path.Combine(folder ?? "", name); }

        public static string c(string path) { return Path.GetFileName(path); }

        public static bool cc(string path) { return !string.IsNullOrEmpty(path) && File.Exists(path); }

        /// <summary>The first free number for a copy of the file: name(1).ext, name(2).ext...</summary>
        public static int cd(string path)
        {
            // The disk is checked on each pass, starting at 1. Another writer can take the number
            // before it is used.
            int n = 1;
            while (File.Exists(f(path, n))) n++;
            return n;
        }

        public static string f(string path, int number)
        {
            // Example: C:\out\report.csv with 2 gives C:\out\report(2).csv.
            return Path.Combine(Path.GetDirectoryName(path) ?? "", Path.GetFileNameWithoutExtension(path) + "(" + number + ")" + Path.GetExtension(path));
        }

        public static string R() { return Path.GetTempPath(); }

        /// <summary>
        /// 32 hex digits without hyphens.
        /// </summary>
        public static string D() { return Guid.NewGuid().ToString("N"); }

        public static void Z(string folder) { Directory.CreateDirectory(folder); }

        public static void cs(string folder)
        {
            // The delete is recursive. A missing folder or empty name does nothing.
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder)) Directory.Delete(folder, true);
        }

        /// <summary>Waits the milliseconds given.</summary>
        public static void x(object owner, int milliseconds, bool interruptible) { System.Threading.Thread.Sleep(milliseconds); }

        /// <summary>Copies every attribute of the source row into the target row.</summary>
        public static void NC(DataRow2 source, DataRow2 target, bool onlyMissing)
        {
            if (source == null || target == null) return;
            foreach (string name in source.ListAttrs())
            {
                // With onlyMissing, attributes the target already holds keep their value.
                if (onlyMissing && target.GetAttr(name) != null) continue;
                target.SetAttr(name, source.GetAttr(name));
            }
        }

        /// <summary>Sets the paths where a reply carries its fault message and code, the codes worth a retry, and the reply format.</summary>
        public static void y(DataRow2 request, string[] messagePaths, string[] codePaths, string[] fallbackCodePaths, string[] retryCodes, string retryMatch, string a, string b, string format)
        {
            // Attribute names are numbered from 1: faultmessagepath#1, faultmessagepath#2...
            for (int i = 0; i < messagePaths.Length; i++) request.SetAttr("faultmessagepath#" + (i + 1), messagePaths[i]);
            for (int i = 0; i < codePaths.Length; i++) request.SetAttr("faultcodepath#" + (i + 1), codePaths[i]);
            for (int i = 0; i < retryCodes.Length; i++) request.SetAttr("retrycodes#" + (i + 1), retryCodes[i]);
            request.SetAttr("retrymatch", retryMatch);
            request.SetAttr("format", format);
        }
    }
}
