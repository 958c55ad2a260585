namespace ProviderMetadata
{
    /// <summary>
    /// Takes the FIPS setting (UseFIPSCompliantAPI=true) of the cryptography in use.
    /// </summary>
    internal class FipsConfigurator
    {
        internal static bool UseFipsCompliantApi;

        public void A(string setting)
        {
            UseFipsCompliantApi = StringUtil.EX(setting, "UseFIPSCompliantAPI=true");
        }
    }
}
