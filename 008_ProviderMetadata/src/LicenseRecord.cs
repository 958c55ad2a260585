namespace ProviderMetadata
{
    /// <summary>
    /// One name=value pair of a connection string, as LicenseLocator returns it.
    /// </summary>
    internal class LicenseRecord
    {
        internal string r;
        internal string X;

        internal LicenseRecord(string name, string value)
        {
            r = name;
            X = value;
        }

        /// <summary>
        /// The name, as MySQLConnectionStringBuilder reads it.
        /// </summary>
        internal string Key
        {
            get { return r; }
        }

        /// <summary>
        /// The value, as MySQLConnectionStringBuilder reads it.
        /// </summary>
        internal string Value
        {
            get { return X; }
        }

        /// <summary>
        /// The name, as MockDataAccess reads it.
        /// </summary>
        internal string B
        {
            get { return r; }
        }
    }
}
