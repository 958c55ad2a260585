namespace SharePointDataProvider
{
    /// <summary>
    /// Loads rows into the cache database in bulk.
    /// </summary>
    internal interface IBulkTransfer
    {
    }
}
