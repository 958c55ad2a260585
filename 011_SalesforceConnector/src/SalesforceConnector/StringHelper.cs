namespace SalesforceConnector
{
    /// <summary>
    /// Substring and compare helpers.
    /// </summary>
    internal static class StringHelper
    {
        /// <summary>Equal, ignoring letter case.</summary>
        public static bool D(string a, string b) { return string.Equals(a, b, System.StringComparison.OrdinalIgnoreCase); }

        /// <summary>The characters from start up to (not including) end.</summary>
        public static string S(string value, int start, int end) { return value.Substring(start, end - start); }

        public static string Substring(string value, int start, int end) { return S(value, start, end); }

        public static string W(string value, int start) { return value.Substring(start); }

        public static string M(TextBuilder builder, int start, int end) { return S(builder.ToString(), start, end); }

        public static string[] M(string value, string separator) { return StringUtil.dL(value, separator); }
    }
}
