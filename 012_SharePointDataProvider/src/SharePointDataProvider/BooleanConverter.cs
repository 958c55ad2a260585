using System.Globalization;

namespace SharePointDataProvider
{
    /// <summary>
    /// Reads numbers and booleans from setting text.
    /// </summary>
    internal static class BooleanConverter
    {
        /// <summary>The text as a number; 0 when it is not one.</summary>
        public static long ToLong(string s)
        {
            long value;
            return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>The text as a boolean ("true", "1", "yes").</summary>
        public static bool K(string s)
        {
            return StringHelper.ToBoolean(s, false);
        }
    }
}
