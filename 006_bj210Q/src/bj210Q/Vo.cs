using System;
using System.Globalization;
using System.IO;
using System.Linq;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>String helpers.</summary>
    static class Vo {
        /// <summary>
        /// Ordinal and case-insensitive; two nulls are equal, null and "" are not.
        /// </summary>
        public static bool ao(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
        public static bool IsNullOrEmpty(string s) { return string.IsNullOrEmpty(s); }
        public static bool ToBool(string s, bool defaultValue) { return StringHelper.ConvertToBoolean(s, defaultValue); }
        /// <summary>
        /// An empty string counts as missing, like null.
        /// </summary>
        public static string ValueOrDefault(string a, string b) { return IsNullOrEmpty(a) ? b : a; }
        /// <summary>
        /// Null in gives null out.
        /// </summary>
        public static string Replace(string s, string oldValue, string newValue) { return s == null ? null : s.Replace(oldValue, newValue); }
        public static string Format(string format, string[] args) { return string.Format(format, args); }
        public static string ToBase64(string s) { return StringHelper.Encode(s); }
        public static byte[] FromBase64(string s) { return Convert.FromBase64String(s); }
        /// <summary>The name with a lower-case first letter ("Summary" gives "summary").</summary>
        public static string LowerFirst(string s) { return IsNullOrEmpty(s) ? s : char.ToLowerInvariant(s[0]) + s.Substring(1); }
        /// <summary>
        /// Null gives null; empty parts are kept: "a, b,,c" split on ',' with trim gives "a", "b",
        /// "", "c".
        /// </summary>
        public static string[] Split(string s, bool trim, string separator) {
            if (s == null) { return null; }
            var parts = s.Split(new[] { separator }, StringSplitOptions.None);
            return trim ? parts.Select(p => p.Trim()).ToArray() : parts;
        }
        public static string[] Split(string s, bool trim, char separator) { return Split(s, trim, separator.ToString()); }
        /// <summary>
        /// Unlike Split, a null string throws here.
        /// </summary>
        public static string[] SplitExact(string s, string separator) { return s.Split(new[] { separator }, StringSplitOptions.None); }
        /// <summary>
        /// Backslashes become slashes first, so "C:\dir\a.txt" gives "a.txt" on any platform.
        /// </summary>
        public static string FileName(string path) { return Path.GetFileName(path.Replace('\\', '/')); }
        /// <summary>Copies every value of one row into another (only missing names unless overwrite).</summary>
        public static void CopyValues(ValueRow source, ValueRow target, bool overwrite) {
            var names = source.GetNames(); var values = source.GetValues();
            for (int i = 0; i < names.Count; i++) {
                // A null value in the target counts as missing.
                if (overwrite || target.GetValue(names[i]) == null) { target.SetValue(names[i], values[i]); }
            }
        }
        public static string GetMessage(Exception ex) { return ex.Message; }
        public static string OrEmpty(string s) { return s ?? ""; }
        /// <summary>
        /// A null string never contains anything.
        /// </summary>
        public static bool Contains(string s, string part, bool ignoreCase) { return s != null && s.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0; }
        /// <summary>
        /// Text that is not a whole int, or overflows one, gives the default.
        /// </summary>
        public static int ToInt(string s, int defaultValue) { int value; return int.TryParse(s, out value) ? value : defaultValue; }
        public static string FormatInt(int value) { return value.ToString(CultureInfo.InvariantCulture); }
        public static int CompareOrdinal(string a, string b) { return string.CompareOrdinal(a, b); }
        /// <summary>A simple name: letters and digits only ("Story Points" gives "StoryPoints").</summary>
        public static string SimpleName(string s) { return new string((s ?? "").Where(char.IsLetterOrDigit).ToArray()); }
        /// <summary>The name, numbered when already used ("Name", "Name1"...); the result is added to the list.</summary>
        public static string UniqueName(FMq<string> used, string name, bool ignoreCase) {
            string candidate = name; int n = 0;
            // Numbers start at 1: with "Name" and "Name1" used, "Name" gives "Name2".
            while (used.Any(u => string.Equals(u, candidate, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))) { candidate = name + (++n); }
            used.Add(candidate);
            return candidate;
        }
    }
}
