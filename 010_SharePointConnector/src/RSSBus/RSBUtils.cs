namespace RSSBus
{
    /// <summary>
    /// Reads script input values as numbers and flags.
    /// </summary>
    public static class RSBUtils
    {
        public static long GetAsLong(string value)
        {
            long result;
            return long.TryParse((value ?? "").Trim(), out result) ? result : 0;
        }

        public static bool GetAsBool(string value)
        {
            value = (value ?? "").Trim();
            return value == "1" || string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, "yes", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
