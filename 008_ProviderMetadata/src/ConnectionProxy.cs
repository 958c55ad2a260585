using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// The engine connection as a cache database's data access sees it: the settings given
    /// here (provider name, connection string, command timeout...) stand before the
    /// connection's own properties; everything else is the connection's.
    /// </summary>
    internal class ConnectionProxy : IDataConnection
    {
        private readonly ArgumentDictionary settings;
        private readonly IDataConnection connection;

        public ConnectionProxy(ArgumentDictionary settings, IDataConnection connection)
        {
            this.settings = settings;
            this.connection = connection;
        }

        public string GetConnectionProperty(string name)
        {
            // name must not be null. A non-null setting stands before the connection's own
            // property. Keys are stored lower-case, so any casing of the name finds them.
            object value = settings.D(name.ToLowerInvariant());
            if (value != null)
                return value.ToString();
            return connection == null ? null : connection.GetConnectionProperty(name);
        }

        public void SetConnectionProperty(string name, string value)
        {
            // Writes only to the settings, never to the connection. Later reads here see the new
            // value first.
            settings.S(name.ToLowerInvariant(), value);
        }

        public DevOpsConnector.ItemList<string> ListConnectionPropertyNames()
        {
            // The connection's names come first, then setting keys not already listed. Example:
            // {a, b} and settings {b, c} give a, b, c.
            DevOpsConnector.ItemList<string> names = connection == null ? new DevOpsConnector.ItemList<string>() : connection.ListConnectionPropertyNames();
            foreach (object key in settings.Keys)
            {
                // Each settings key must be a string, or the cast throws.
                if (!names.Contains((string)key))
                    names.Add((string)key);
            }
            return names;
        }

        /// <summary>
        /// Members with a null check return null without a connection. The others need one.
        /// </summary>
        public string GetCatalogName() { return connection == null ? null : connection.GetCatalogName(); }
        public string GetSchemaName() { return connection == null ? null : connection.GetSchemaName(); }
        public CatalogInfo[] GetCatalogs() { return connection.GetCatalogs(); }
        public SchemaInfo[] GetSchemas(string catalog) { return connection.GetSchemas(catalog); }
        public TableInfo[] GetTables(string catalog, string schema, string table) { return connection.GetTables(catalog, schema, table); }
        public TableInfo[] GetViews(string catalog, string schema, string view) { return connection.GetViews(catalog, schema, view); }
        public ColumnInfo[] GetColumns(string catalog, string schema, string table) { return connection.GetColumns(catalog, schema, table); }
        public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return connection.GetProcedures(catalog, schema, procedure); }
        public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return connection.GetProcedureParameters(catalog, schema, procedure); }
        public object GetDbOption(DbOptions option) { return connection == null ? null : connection.GetDbOption(option); }
        public void RegisterFunction(IFunction function) { connection.RegisterFunction(function); }
        public IFunctionResolver GetFunctionResolver(SqlStatement statement) { return connection.GetFunctionResolver(statement); }
        public ILogger GetLogger() { return connection == null ? null : connection.GetLogger(); }
    }
}
