namespace SharePointDataProvider
{
    /// <summary>
    /// The OAuth settings of a REST schema: the request settings of the token calls and the
    /// defaults of the client secret and the encryption key.
    /// </summary>
    internal abstract class AuthProviderBase
    {
        public virtual ConnectionParameters BuildConnectionOptions(RequestContext requestObject)
        {
            ConnectionParameters options = new ConnectionParameters();
            options.CopyFrom(requestObject.mx());
            if (options.GetValue("sensitiveurlparams") == null)
            {
                // The request parameters whose values are kept out of logs: none until a
                // provider adds its own.
                options.SetValue("sensitiveurlparams", "");
            }
            return options;
        }

        public virtual string GetDefaultClientSecret()
        {
            return null;
        }

        public virtual string GetDefaultEncryptionKey()
        {
            return null;
        }
    }
}
