using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Globalization;
using System.Text;

namespace ConnectorMetadata
{
    /// <summary>
    /// String, number and file helpers shared by the operations.
    /// </summary>
    internal static class ConnectionUtils
    {
        public static bool IsNullOrEmpty(string value) { return string.IsNullOrEmpty(value); }

        /// <summary>
        /// This is the same comparison as EqualsIgnoreCase.
        /// </summary>
        public static bool jI(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

        public static bool EqualsIgnoreCase(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

        /// <summary>"true"/"yes"/"1" and "false"/"no"/"0" (any case); anything else gives the default.</summary>
        public static bool ToBoolean(string value, bool defaultValue)
        {
            // Blanks around the word are ignored, and "on" and "off" count as well.
            if (string.IsNullOrEmpty(value)) return defaultValue;
            string v = value.Trim().ToLowerInvariant();
            if (v == "true" || v == "yes" || v == "1" || v == "on") return true;
            if (v == "false" || v == "no" || v == "0" || v == "off") return false;
            return defaultValue;
        }

        public static int ToInt32(string value, int defaultValue)
        {
            int result;
            // This uses the invariant culture and allows blanks and a leading sign. Null,
            // fractional or out-of-range text such as "3000000000" gives the default.
            return int.TryParse(value == null ? null : value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static string IntToString(int value) { return value.ToString(CultureInfo.InvariantCulture); }

        /// <summary>
        /// This is lower case, unlike bool.ToString, which gives "True".
        /// </summary>
        public static string BoolToString(bool value) { return value ? "true" : "false"; }

        public static string DefaultIfEmpty(string value, string defaultValue) { return string.IsNullOrEmpty(value) ? defaultValue : value; }

        /// <summary>The key form used for per-sheet settings: trimmed and lower case.</summary>
        public static string ToSettingKey(string key) { return key == null ? null : key.Trim().ToLowerInvariant(); }

        /// <summary>
        /// Unlike ToSettingKey, this does not trim, so " Key" and "key" stay different.
        /// </summary>
        public static string ToLowerKey(string key) { return key == null ? null : key.ToLowerInvariant(); }

        /// <summary>Escapes a name for a name=value&amp; list.</summary>
        public static string EscapeDataString(string value) { return Uri.EscapeDataString(value ?? ""); }

        /// <summary>
        /// A null value stays null instead of throwing.
        /// </summary>
        public static string Replace(string value, string oldText, string newText) { return value == null ? null : value.Replace(oldText, newText); }

        /// <summary>
        /// Numbers and dates in the arguments use the invariant culture. A placeholder index beyond
        /// args throws FormatException.
        /// </summary>
        public static string Format(string format, string[] args) { return string.Format(CultureInfo.InvariantCulture, format, (object[])args); }

        public static string GetMessage(Exception ex) { return ex == null ? "" : ex.Message; }

        /// <summary>Splits on a separator string, optionally trimming parts and dropping empty ones.</summary>
        public static string[] SplitTrimmed(string value, bool trim, string separator, bool dropEmpty)
        {
            // Null gives no parts. Empty text gives one empty part unless dropEmpty is set.
            if (value == null) return new string[0];
            List<string> parts = new List<string>();
            foreach (string part in value.Split(new string[] { separator }, StringSplitOptions.None))
            {
                string p = trim ? part.Trim() : part;
                if (dropEmpty && p.Length == 0) continue;
                parts.Add(p);
            }
            return parts.ToArray();
        }

        public static string[] SplitTrimmed(string value, bool trim, char separator, bool dropEmpty, bool unused)
        {
            return SplitTrimmed(value, trim, separator.ToString(), dropEmpty);
        }

        /// <summary>Splits on a separator; null or empty text gives no parts.</summary>
        public static string[] Split(string value, string separator)
        {
            // Unlike SplitTrimmed, empty text here gives no parts rather than one empty part.
            if (string.IsNullOrEmpty(value)) return new string[0];
            return value.Split(new string[] { separator }, StringSplitOptions.None);
        }

        public static string[] SplitByChar(string value, char separator)
        {
            return Split(value, separator.ToString());
        }

        public static bool ContainsValue(string[] values, string value)
        {
            // The match is exact and case-sensitive. A null array gives false.
            return values != null && Array.IndexOf(values, value) >= 0;
        }

        /// <summary>Keeps letters, digits and underscores; every other character becomes "_".</summary>
        public static string ToSimpleName(string value)
        {
            if (value == null) return null;
            StringBuilder text = new StringBuilder();
            // char.IsLetterOrDigit also accepts non-ASCII letters, so "été-1" becomes "été_1"; the
            // length never changes.
            foreach (char c in value) text.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
            return text.ToString();
        }

        /// <summary>Copies the values of one record into another, keeping the target's own unless overwrite.</summary>
        public static void CopyValues(ConnectionProperties source, ConnectionProperties target, bool overwrite)
        {
            foreach (string name in source.GetNames())
            {
                if (!overwrite && target.ContainsKey(name)) continue;
                for (int k = 0; k < source.GetValueCount(name); k++) target.SetValueAt(name, source.GetValueAt(name, k), k);
            }
        }

        /// <summary>
        /// If name is rooted, Path.Combine ignores the folder.
        /// </summary>
        public static string CombinePath(string folder, string name) { return Path.Combine(folder, name); }

        public static string GetTempFolder() { return Path.GetTempPath(); }

        /// <summary>
        /// The result is 32 hex digits with no hyphens, so it can be used as a file name.
        /// </summary>
        public static string NewUniqueName() { return Guid.NewGuid().ToString("N"); }

        public static void DeleteFileQuietly(string path)
        {
            try
            {
                // A missing file is not an error. Only IOException is swallowed; other failures,
                // such as denied access, still throw.
                if (File.Exists(path)) File.Delete(path);
            }
            catch (IOException)
            {
            }
        }
    }
}
