namespace SharePointDataProvider
{
    /// <summary>
    /// The settings of one cache load (temp table, batch size, options).
    /// </summary>
    internal class CacheLoadSettings
    {
    }
}
