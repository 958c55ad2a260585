namespace SalesforceConnector
{
    /// <summary>
    /// How much of a WHERE clause the service runs (DbOptions.SQLCapabilityCriteria): "Partial",
    /// the criteria it supports, the rest locally.
    /// </summary>
    internal static class SqlCapabilities
    {
        public static readonly string byg = "Partial";
    }
}
