namespace SharePointConnector
{
    /// <summary>
    /// The provider a connection belongs to: its name (the connection's DataSource) and the
    /// connection string the core connection is built from.
    /// </summary>
    internal class ProviderInfo
    {
        public ProviderInfo(string name, string connectionString)
        {
            Name = name;
            ConnectionString = connectionString;
        }

        public string Name { get; private set; }

        public string ConnectionString { get; private set; }
    }
}
