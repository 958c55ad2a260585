namespace ProviderMetadata
{
    /// <summary>
    /// Gets a WS-Trust (SAML 1) assertion for the user in the settings. The federation service
    /// is not rebuilt here: I refuses.
    /// </summary>
    internal static class WsTrustClient
    {
        internal static string I(ConnectionSettings settings, ConnectionSettings values, EvdeFen.Sql.IDataConnection connection)
        {
            throw new DataAccessException("WSTrustAuth", "WS-Trust sign-in is not available.");
        }
    }
}
