namespace SalesforceConnector
{
    /// <summary>
    /// A ColumnRef filled by ConnectionStringParser2.X.
    /// </summary>
    internal class ColumnNameHolder : ColumnRef
    {
    }
}
