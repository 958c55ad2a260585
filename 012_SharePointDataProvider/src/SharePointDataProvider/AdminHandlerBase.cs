namespace SharePointDataProvider
{
    /// <summary>
    /// Runs an admin operation with the auth settings of the given provider.
    /// </summary>
    internal abstract class AdminHandlerBase : HandlerBase
    {
        protected internal void M(RequestContext context, AuthProviderBase provider)
        {
            PrepareRequest(context);
            ConnectionParameters options = provider.BuildConnectionOptions(context);
            AuthSettingsProvider settings = provider as AuthSettingsProvider;
            if (settings != null)
            {
                options.SetValue("authurltype", settings.authUrl);
            }
            context.aT(new AuthorizationUrlOperation(), options);
        }
    }
}
