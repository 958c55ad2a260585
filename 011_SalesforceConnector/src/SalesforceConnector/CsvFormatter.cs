namespace SalesforceConnector
{
    /// <summary>
    /// Writes values into the CSV of a bulk batch.
    /// </summary>
    internal static class CsvFormatter
    {
        /// <summary>The value quoted, with its quotes doubled.</summary>
        public static string y(string value)
        {
            return "\"" + (value ?? "").Replace("\"", "\"\"") + "\"";
        }
    }
}
