namespace SharePointDataProvider
{
    /// <summary>
    /// The query a CACHE statement reads its rows with.
    /// </summary>
    internal interface ICacheQuery
    {
    }
}
