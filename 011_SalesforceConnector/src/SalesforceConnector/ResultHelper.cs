namespace SalesforceConnector
{
    /// <summary>
    /// Writes the result rows of a data change.
    /// </summary>
    internal static class ResultHelper
    {
        /// <summary>Pushes the row that reports how many rows changed.</summary>
        public static void WriteAffectedRows(CommandContext context, int count)
        {
            context.AddColumn("@affectedrows", count.ToString(System.Globalization.CultureInfo.InvariantCulture));
            context.EndRow();
        }
    }
}
