using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The metadata a passthrough SOQL query is checked against: the connection's tables and
    /// columns.
    /// </summary>
    internal class ConnectionMetadata : IDataMetadata
    {
        private readonly IDataConnection connection;

        public ConnectionMetadata(IDataConnection connection)
        {
            this.connection = connection;
        }

        public ColumnInfo[] GetColumnMetadata(string catalog, string schema, string table) { return connection.GetColumns(catalog, schema, table); }

        public TableInfo[] GetTableMetadata(string catalog, string schema, string table) { return connection.GetTables(catalog, schema, table); }

        public TableInfo[] GetViewMetadata(string catalog, string schema, string table) { return connection.GetViews(catalog, schema, table); }
    }
}
