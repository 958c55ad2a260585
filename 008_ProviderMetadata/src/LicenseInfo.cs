namespace ProviderMetadata
{
    /// <summary>
    /// What is known of the installed licence: nothing, when no licence is installed.
    /// </summary>
    public class LicenseInfo
    {
    }
}
