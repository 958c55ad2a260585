using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// The string helpers the part calls: tests, comparisons, parsing with defaults, replacing,
    /// formatting, URL and XML encoding, splitting and name normalizing.
    /// </summary>
    internal static class StringHelper
    {
        /// <summary>Whether s is null or empty.</summary>
        public static bool IsNullOrEmpty(string s)
        {
            return string.IsNullOrEmpty(s);
        }

        /// <summary>Whether the strings are equal, ignoring case.</summary>
        public static bool EqualsIgnoreCase(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>s as a boolean ("true", "false", "1", "0", "yes", "no"), or the default.</summary>
        public static bool ToBoolean(string s, bool defaultValue)
        {
            if (string.IsNullOrEmpty(s))
            {
                return defaultValue;
            }
            switch (s.Trim().ToLowerInvariant())
            {
                case "true": case "1": case "yes": case "on": return true;
                case "false": case "0": case "no": case "off": return false;
            }
            return defaultValue;
        }

        /// <summary>s as a boolean, or the default.</summary>
        public static bool qw(string s, bool defaultValue)
        {
            return ToBoolean(s, defaultValue);
        }

        /// <summary>s with every oldValue replaced by newValue; null stays null.</summary>
        public static string Replace(string s, string oldValue, string newValue)
        {
            return s == null || string.IsNullOrEmpty(oldValue) ? s : s.Replace(oldValue, newValue ?? "");
        }

        /// <summary>s with every oldValue replaced by newValue.</summary>
        public static string qd(string s, string oldValue, string newValue)
        {
            return Replace(s, oldValue, newValue);
        }

        /// <summary>s, or the fallback when s is null or empty.</summary>
        public static string qd(string s, string fallback)
        {
            return string.IsNullOrEmpty(s) ? fallback : s;
        }

        /// <summary>The format with {0}, {1}... filled in.</summary>
        public static string Format(string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>s URL-encoded (spaces as "+").</summary>
        public static string UrlEncode(string s)
        {
            return s == null ? null : System.Web.HttpUtility.UrlEncode(s);
        }

        /// <summary>s as an integer, or the default.</summary>
        public static int ToInt(string s, int defaultValue)
        {
            int value;
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>s as a long, or the default.</summary>
        public static long qn(string s, long defaultValue)
        {
            long value;
            return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>s as an integer, 0 when it is not one.</summary>
        public static int xd(string s)
        {
            return ToInt(s, 0);
        }

        /// <summary>s as an integer, 0 when it is not one.</summary>
        public static int qT(string s)
        {
            return ToInt(s, 0);
        }

        /// <summary>"true" or "false".</summary>
        public static string ToBooleanText(bool value)
        {
            return value ? "true" : "false";
        }

        /// <summary>The value as text.</summary>
        public static string ql(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The URL without its closing "/" when trimSlash is set (its callers add the "/" before a path), else as given.</summary>
        public static string ql(string url, bool trimSlash)
        {
            if (url == null)
            {
                return null;
            }
            return trimSlash ? url.TrimEnd('/') : url;
        }

        /// <summary>The exception's message.</summary>
        public static string GetMessage(Exception ex)
        {
            return ex == null ? "" : ex.Message;
        }

        /// <summary>s trimmed; "" for null.</summary>
        public static string TrimOrEmpty(string s)
        {
            return s == null ? "" : s.Trim();
        }

        /// <summary>s as written to the log.</summary>
        public static string wC(string s)
        {
            return s;
        }

        /// <summary>s in upper case.</summary>
        public static string ToUpper(string s)
        {
            return s == null ? null : s.ToUpperInvariant();
        }

        /// <summary>The parts of a comma-separated list, trimmed.</summary>
        public static string[] nd(string s, bool trim)
        {
            string[] parts = (s ?? "").Split(',');
            if (trim)
            {
                for (int i = 0; i < parts.Length; i++)
                {
                    parts[i] = parts[i].Trim();
                }
            }
            return parts;
        }

        /// <summary>A simple name: letters, digits and "_" only.</summary>
        public static string nd(string s)
        {
            if (s == null)
            {
                return null;
            }
            StringBuilder name = new StringBuilder();
            foreach (char c in s)
            {
                name.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
            }
            return name.ToString();
        }

        /// <summary>The name as shown: surrounding white space removed.</summary>
        public static string nh(string s)
        {
            return s == null ? null : s.Trim();
        }

        /// <summary>The parts of s between the separators.</summary>
        public static string[] nw(string s, string separator)
        {
            return s == null ? new string[0] : s.Split(new[] { separator }, StringSplitOptions.None);
        }

        /// <summary>The parts of s between the separator characters, without empty parts.</summary>
        public static string[] qh(string s, bool removeEmpty, char separator)
        {
            return (s ?? "").Split(new[] { separator }, removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
        }

        /// <summary>Whether the value is one of the values, ignoring case.</summary>
        public static bool qh(string[] values, string value)
        {
            return qb(values, value, true);
        }

        /// <summary>Whether the value is one of the values.</summary>
        public static bool qb(string[] values, string value, bool ignoreCase)
        {
            foreach (string v in values)
            {
                if (string.Equals(v, value, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>s XML-escaped.</summary>
        public static string ns(string s)
        {
            return SecurityElement.Escape(s);
        }

        /// <summary>Whether s starts with prefix.</summary>
        public static bool y(string s, string prefix, bool ignoreCase)
        {
            return s != null && prefix != null && s.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>Whether s ends with suffix.</summary>
        public static bool u(string s, string suffix, bool ignoreCase)
        {
            return s != null && suffix != null && s.EndsWith(suffix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        /// <summary>Whether s contains part.</summary>
        public static bool Z(string s, string part, bool ignoreCase)
        {
            return s != null && part != null && s.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0;
        }

        /// <summary>Whether s is a number.</summary>
        public static bool xb(string s)
        {
            double value;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>The URL with its %-escapes decoded.</summary>
        public static string nq(string url)
        {
            return url == null ? null : Uri.UnescapeDataString(url);
        }

        /// <summary>The parts as a list.</summary>
        public static RowList<string> wT(string[] parts)
        {
            RowList<string> list = new RowList<string>();
            foreach (string part in parts)
            {
                list.Add(part);
            }
            return list;
        }

        /// <summary>All bytes of the stream.</summary>
        public static byte[] M(Stream stream)
        {
            using (MemoryStream buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
        /// <summary>Whether the exception, or one of its causes, is of the type.</summary>
        public static bool HasCause(Exception ex, Type type)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (type.IsInstanceOfType(e))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>A name as an XML attribute name: characters other than letters, digits and "_"
        /// written as _xHHHH_; a leading digit too when encodeFirst.</summary>
        public static string qn(string name, bool encodeFirst, bool encodeSpaces)
        {
            if (name == null)
            {
                return null;
            }
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                bool plain = char.IsLetter(c) || c == '_' || (char.IsDigit(c) && (i > 0 || !encodeFirst)) || (c == ' ' && !encodeSpaces);
                text.Append(plain ? c.ToString() : "_x" + ((int)c).ToString("X4", CultureInfo.InvariantCulture) + "_");
            }
            return text.ToString();
        }

        /// <summary>Copies the attributes of source into target; with overwrite false, only the
        /// ones target does not hold.</summary>
        public static void ql(EvdeFen.Script.ScriptItem source, EvdeFen.Script.ScriptItem target, bool overwrite)
        {
            foreach (string name in source.ListAttrs())
            {
                if (overwrite || target.GetAttr(name) == null)
                {
                    target.SetAttr(name, source.GetAttr(name));
                }
            }
        }
    }
}

