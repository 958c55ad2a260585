using System;

namespace SharePointConnector
{
    /// <summary>
    /// Substrings by start and end position and a few comparisons, under the names the part uses.
    /// </summary>
    internal static class StringSlicer
    {
        /// <summary>The text from start up to (not including) end.</summary>
        public static string F(string s, int start, int end)
        {
            return s.Substring(start, end - start);
        }

        public static string Substring(string s, int start)
        {
            return s.Substring(start);
        }

        public static string Substring(string s, int start, int end)
        {
            return F(s, start, end);
        }

        /// <summary>The text from start to the end.</summary>
        public static string P(string s, int start)
        {
            return s.Substring(start);
        }

        /// <summary>Equal in any letter case.</summary>
        public static bool b(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        public static bool EqualsIgnoreCase(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The parts between the separators.</summary>
        public static string[] I(string s, string separator)
        {
            return string.IsNullOrEmpty(s) ? new string[0] : s.Split(new[] { separator }, StringSplitOptions.None);
        }
    }
}
