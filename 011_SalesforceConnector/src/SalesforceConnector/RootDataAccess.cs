using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The innermost layer of the data-access chain ProviderConfiguration.CreateDataAccess builds
    /// (it has no layer inside it): it runs the calls on the native connection.
    /// </summary>
    internal class RootDataAccess : ProxyIDataAccess
    {
        public RootDataAccess(IDataConnection connection, IDataAccess next) : base(connection, next)
        {
        }

        private NativeConnection Native { get { return (NativeConnection)_connection; } }

        public override void Connect() { Native.Open(); }

        public override void Disconnect() { Native.Close(); }

        public override void TestConnection() { Native.RunConnectionTest(); }

        public override CatalogInfo[] GetCatalogs() { return Native.GetCatalogs(); }

        public override SchemaInfo[] GetSchemas(string catalog) { return Native.GetSchemas(catalog); }

        public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { return Native.ReadTables(table); }

        public override ColumnInfo[] GetColumns(string catalog, string schema, string table) { return Native.ReadColumns(table); }
    }
}
