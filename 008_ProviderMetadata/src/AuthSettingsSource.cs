namespace ProviderMetadata
{
    /// <summary>
    /// Where a sign-in handler takes its settings from: sw(handle) the run's OAuth settings,
    /// sw() and sN() the application's client id and secret, sA() the client id used with user
    /// grants, sv() the resource the token is for; S the certificate thumbprint of a JWT
    /// assertion. This source carries no application credentials of its own.
    /// </summary>
    internal class AuthSettingsSource
    {
        private readonly ConnectionSettings settings = new ConnectionSettings();

        public virtual ConnectionSettings sw(ExecutionHandle handle)
        {
            return settings;
        }

        public virtual string sw()
        {
            return null;
        }

        public virtual string sN()
        {
            return null;
        }

        public virtual string sA()
        {
            return null;
        }

        public virtual string sv()
        {
            return null;
        }

        /// <summary>The x5t of the OAuthJWTCert certificate: not available here, so blank.</summary>
        public static string S(EvdeFen.Sql.IDataConnection connection)
        {
            return "";
        }
    }
}
