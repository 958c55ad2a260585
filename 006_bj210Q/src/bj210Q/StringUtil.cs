using System;
using System.Globalization;
using System.IO;
using System.Linq;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>String helpers.</summary>
    static class StringUtil {
        public static bool ao(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
        public static bool Sz(string s) { return string.IsNullOrEmpty(s); }
        public static bool aw(string s, bool defaultValue) { return StringHelper.ConvertToBoolean(s, defaultValue); }
        public static string aK(string a, string b) { return Sz(a) ? b : a; }
        public static string bm(string s, string oldValue, string newValue) { return s == null ? null : s.Replace(oldValue, newValue); }
        public static string GE(string format, string[] args) { return string.Format(format, args); }
        public static string id(string s) { return StringHelper.Encode(s); }
        public static byte[] Qv(string s) { return Convert.FromBase64String(s); }
        /// <summary>The name with a lower-case first letter ("Summary" gives "summary").</summary>
        public static string SP(string s) { return Sz(s) ? s : char.ToLowerInvariant(s[0]) + s.Substring(1); }
        public static string[] bs(string s, bool trim, string separator) {
            if (s == null) { return null; }
            var parts = s.Split(new[] { separator }, StringSplitOptions.None);
            return trim ? parts.Select(p => p.Trim()).ToArray() : parts;
        }
        public static string[] bX(string s, bool trim, char separator) { return bs(s, trim, separator.ToString()); }
        public static string[] GF(string s, string separator) { return s.Split(new[] { separator }, StringSplitOptions.None); }
        public static string v(string path) { return Path.GetFileName(path.Replace('\\', '/')); }
        /// <summary>Copies every value of one row into another (only missing names unless overwrite).</summary>
        public static void bD(ValueRow source, ValueRow target, bool overwrite) {
            var names = source.CS(); var values = source.CY();
            for (int i = 0; i < names.Count; i++) {
                if (overwrite || target.Cx(names[i]) == null) { target.wB(names[i], values[i]); }
            }
        }
        public static string QK(Exception ex) { return ex.Message; }
        public static string io(string s) { return s ?? ""; }
        public static bool bb(string s, string part, bool ignoreCase) { return s != null && s.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0; }
        public static int aj(string s, int defaultValue) { int value; return int.TryParse(s, out value) ? value : defaultValue; }
        public static string Sb(int value) { return value.ToString(CultureInfo.InvariantCulture); }
        public static int Gj(string a, string b) { return string.CompareOrdinal(a, b); }
        /// <summary>A simple name: letters and digits only ("Story Points" gives "StoryPoints").</summary>
        public static string iw(string s) { return new string((s ?? "").Where(char.IsLetterOrDigit).ToArray()); }
        /// <summary>The name, numbered when already used ("Name", "Name1"...); the result is added to the list.</summary>
        public static string s(FMq<string> used, string name, bool ignoreCase) {
            string candidate = name; int n = 0;
            while (used.Any(u => string.Equals(u, candidate, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))) { candidate = name + (++n); }
            used.Add(candidate);
            return candidate;
        }
    }
}
