namespace SharePointDataProvider
{
    /// <summary>
    /// A REST handler on HandlerBase's plumbing.
    /// </summary>
    internal abstract class ViewProviderBase : HandlerBase
    {
    }
}
