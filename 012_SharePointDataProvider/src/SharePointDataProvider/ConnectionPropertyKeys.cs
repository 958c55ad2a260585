namespace SharePointDataProvider
{
    /// <summary>
    /// Names of connection settings the OAuth set-up reads: the access token (g) and its
    /// shorter alias (W).
    /// </summary>
    internal static class ConnectionPropertyKeys
    {
        public static readonly string g = "OAuthAccessToken";
        public static readonly string W = "AccessToken";
    }
}
