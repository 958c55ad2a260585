using System;

namespace ProviderMetadata
{
    /// <summary>
    /// Substrings by start and end index, and comparison ignoring case.
    /// </summary>
    internal static class StringCutter
    {
        /// <summary>The text from start up to (not including) end.</summary>
        internal static string SubstringBetween(string value, int start, int end)
        {
            return value.Substring(start, end - start);
        }

        /// <summary>The text from start to its end.</summary>
        internal static string SubstringFrom(string value, int start)
        {
            return value.Substring(start);
        }

        /// <summary>Equality ignoring case.</summary>
        internal static bool EqualsIgnoreCase(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
