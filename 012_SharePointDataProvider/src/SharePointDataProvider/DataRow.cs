namespace SharePointDataProvider
{
    /// <summary>
    /// The outer row a table-valued function runs for.
    /// </summary>
    internal class DataRow
    {
    }
}
