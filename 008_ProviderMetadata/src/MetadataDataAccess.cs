namespace ProviderMetadata
{
    /// <summary>
    /// The data access that the system tables are read through: the engine connection's own
    /// data access, with the connection whose metadata they list.
    /// </summary>
    internal class MetadataDataAccess : EvdeFen.Sql.ProxyIDataAccess
    {
        private readonly ExtendedConnection connection;

        public MetadataDataAccess(ExtendedConnection connection)
            : base(connection, connection.GetDataAccess())
        {
            this.connection = connection;
        }

        public ExtendedConnection GetConnection()
        {
            return connection;
        }
    }
}
