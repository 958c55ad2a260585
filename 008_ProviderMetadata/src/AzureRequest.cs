namespace ProviderMetadata
{
    /// <summary>
    /// An Azure AD token request for a resource: a the client secret, Q whether the embedded
    /// application's callback is used, S the name of the tenant property. E (OAuth) and L (Azure
    /// AD) would run the sign-in; the sign-in service is not rebuilt here, so both refuse.
    /// </summary>
    internal class AzureRequest : AuthRequestBase
    {
        internal static readonly string S = "AzureTenant";

        private readonly string resource;
        private readonly ConnectionSettings settings;
        internal string a;
        internal bool Q;

        public AzureRequest(string resource, ConnectionSettings settings)
        {
            this.resource = resource;
            this.settings = settings;
        }

        public void E(ExecutionHandle handle, ConnectionSettings values)
        {
            throw new DataAccessException("OAuth", "OAuth sign-in is not available.");
        }

        public void L(ExecutionHandle handle, ConnectionSettings values)
        {
            throw new DataAccessException("AzureAD", "Azure AD sign-in is not available.");
        }
    }
}
