namespace SharePointDataProvider
{
    /// <summary>
    /// What a cache load did: rows inserted or updated.
    /// </summary>
    internal class CacheMetaInfo
    {
    }
}
