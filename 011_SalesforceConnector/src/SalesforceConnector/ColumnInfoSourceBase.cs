namespace SalesforceConnector
{
    /// <summary>
    /// The base of the extra bulk columns sources (DbOptions.ExternalBulkInfoColumns): BulkInfoColumnSource.
    /// </summary>
    internal class ColumnInfoSourceBase
    {
    }
}
