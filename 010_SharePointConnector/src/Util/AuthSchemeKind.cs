namespace SharePointConnector
{
    /// <summary>
    /// The sign-in service behind an SSO or cloud scheme (both spellings the callers use).
    /// </summary>
    internal enum AuthSchemeKind
    {
        None, ADFS, Adfs, AZUREAD, Azure, AmazonIAM, AmazonS3, OKTA, Okta, ONELOGIN, Ping, PingFederate
    }
}
