using System;

namespace SharePointDataProvider
{
    /// <summary>
    /// Substrings by begin and end index, comparison and splitting.
    /// </summary>
    internal static class StringSlicer
    {
        /// <summary>The characters from begin up to (not including) end.</summary>
        public static string SubstringBetween(string s, int begin, int end)
        {
            return s.Substring(begin, end - begin);
        }

        /// <summary>The characters from begin to the end.</summary>
        public static string SubstringFrom(string s, int begin)
        {
            return s.Substring(begin);
        }

        /// <summary>Whether the two strings are equal, ignoring case.</summary>
        public static bool EqualsIgnoreCase(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The parts of s between the separators.</summary>
        public static string[] O(string s, string separator)
        {
            return s == null ? new string[0] : s.Split(new[] { separator }, StringSplitOptions.None);
        }
    }
}
