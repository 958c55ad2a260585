namespace SharePointDataProvider
{
    /// <summary>
    /// Runs an admin operation with the auth settings of the given provider.
    /// </summary>
    internal abstract class AdminHandlerBase : HandlerBase
    {
        protected internal void M(RequestContext context, AuthProviderBase provider)
        {
            throw new System.NotImplementedException();
        }
    }
}
