namespace ProviderMetadata
{
    /// <summary>
    /// The settings source that the default Azure AD and OAuth handlers use.
    /// </summary>
    internal class DefaultAuthSettings : AuthSettingsSource
    {
    }
}
