namespace ProviderMetadata
{
    /// <summary>
    /// The name=value text that MySQLConnection.Config applies to an open connection; it is read
    /// like a connection string.
    /// </summary>
    internal class ConfigParser : LicenseLocator
    {
        public ConfigParser(string config) : base(config)
        {
        }
    }
}
