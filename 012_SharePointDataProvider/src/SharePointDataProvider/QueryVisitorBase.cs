namespace SharePointDataProvider
{
    /// <summary>
    /// Base of the builders that walk a parsed statement into the source's own query text.
    /// </summary>
    internal abstract class QueryVisitorBase
    {
    }
}
