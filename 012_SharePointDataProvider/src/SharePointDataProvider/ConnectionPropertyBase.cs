namespace SharePointDataProvider
{
    /// <summary>
    /// Base of the catalogs of connection settings; each catalog hands its settings out as one flat
    /// string array.
    /// </summary>
    internal abstract class ConnectionPropertyBase
    {
    }
}
