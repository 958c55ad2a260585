using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// An engine connection that runs operations in a context: its properties and options, its
    /// log (i), the connection it belongs to (Cr) and the tracker of the keys its writes
    /// generate (GetLastWriteKeys).
    /// </summary>
    internal abstract class ConnectionContext : IDataConnection
    {
        public abstract string GetCatalogName();

        public abstract string GetSchemaName();

        public abstract DevOpsConnector.ItemList<string> ListConnectionPropertyNames();

        public abstract string GetConnectionProperty(string name);

        public abstract void SetConnectionProperty(string name, string value);

        public abstract CatalogInfo[] GetCatalogs();

        public abstract SchemaInfo[] GetSchemas(string catalog);

        public abstract TableInfo[] GetTables(string catalog, string schema, string table);

        public abstract TableInfo[] GetViews(string catalog, string schema, string view);

        public abstract ColumnInfo[] GetColumns(string catalog, string schema, string table);

        public abstract SpInfo[] GetProcedures(string catalog, string schema, string procedure);

        public abstract SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure);

        public abstract object GetDbOption(DbOptions option);

        public abstract void RegisterFunction(IFunction function);

        public abstract IFunctionResolver GetFunctionResolver(SqlStatement statement);

        public abstract ILogger GetLogger();

        /// <summary>The connection this context belongs to.</summary>
        public abstract ExtendedConnection Cr();

        /// <summary>The tracker of generated keys.</summary>
        public abstract LastWriteKeys GetLastWriteKeys();

        /// <summary>Logs the message at the level under the category and subcategory.</summary>
        public void i(string message, int level, string category, string subcategory)
        {
            ILogger logger = GetLogger();
            if (logger != null)
                logger.Log(level, "[ |Q-Id]\t[" + category + "|" + subcategory + "] ", message, category, subcategory);
        }

        /// <summary>
        /// The option as a list: a string[] as it is, any other value split on commas; the default
        /// when the option is not set.
        /// </summary>
        public string[] QX(DbOptions option, string[] defaultValue)
        {
            object value = GetDbOption(option);
            if (value == null)
                return defaultValue;
            if (value is string[])
                return (string[])value;
            return value.ToString().Split(',');
        }

        /// <summary>The property names that start with the prefix, or null when none does.</summary>
        public ExpressionList<string> CX(string prefix)
        {
            ExpressionList<string> names = new ExpressionList<string>();
            foreach (string name in ListConnectionPropertyNames())
                if (name.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase))
                    names.Add(name);
            return names.Count == 0 ? null : names;
        }
    }
}
