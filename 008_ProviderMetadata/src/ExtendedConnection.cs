using System;
using EvdeFen.Cache;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// The engine connection behind MySQLConnection: the connection properties, the log, the
    /// options and the data access that talks to the server. Open connects the data access,
    /// Close disconnects it.
    /// </summary>
    internal abstract class ExtendedConnection : ConnectionContext
    {
        /// <summary>
        /// Row limit of a trial; -1 means no limit.
        /// </summary>
        internal int axg = -1;

        private static TokenStoreFactoryAdapter tokenStoreFactory;

        private readonly string edition;
        private readonly ConnectionProperties<string, string> properties = new ConnectionProperties<string, string>(StringComparer.OrdinalIgnoreCase);
        private IDataAccess dataAccess;
        private LogHandler logHandler;
        private SqlLogger logger;
        private SchemaDefinitionBase schemaDefinition;
        private ProxyClient proxyClient;
        private ProviderDataTypeMap typeMap;
        private int isolationLevel = -1;
        private bool open;

        internal int LastRowsAffected;

        protected ExtendedConnection(string edition)
        {
            this.edition = edition;
        }

        /// <summary>
        /// Makes the data access that runs the statements of this connection.
        /// </summary>
        protected abstract IDataAccess CreateDataAccess();

        internal IDataAccess GetDataAccess()
        {
            if (dataAccess == null)
                dataAccess = CreateDataAccess();
            return dataAccess;
        }

        /// <summary>
        /// Copies the properties collected from the connection string.
        /// </summary>
        internal void U(ArgumentDictionary values)
        {
            foreach (System.Collections.DictionaryEntry entry in values)
                properties.Put(StringUtil.Bp((string)entry.Key), entry.Value == null ? null : entry.Value.ToString());
        }

        internal void S(LogHandler handler)
        {
            logHandler = handler;
        }

        internal void Open()
        {
            if (open)
                return;
            GetDataAccess().Connect();
            open = true;
        }

        internal void Close()
        {
            if (!open)
                return;
            open = false;
            if (dataAccess != null)
                dataAccess.Disconnect();
        }

        /// <summary>
        /// True while the connection is open.
        /// </summary>
        internal bool P()
        {
            return open;
        }

        /// <summary>
        /// Runs a CACHE or REPLICATE statement: its query runs on this connection's data access
        /// and its rows go into the cache database that CacheProvider and CacheConnection name.
        /// REPLICATE resumes from the time-check columns (ReplicateTimeCheckColumns) of each
        /// source table. CACHE BEGIN/COMMIT/ROLLBACK TRANSACTION run on a cache database access
        /// of their own.
        /// </summary>
        internal IResultSet ExecuteCache(SqlCacheStatement cache, QueryParameterCollection parameters)
        {
            return new CacheExecutor(GetDataAccess(), CreateCacheDataAccess).Execute(cache, parameters, table => DataHelper.GetReplicateColumns(this, table, GetLogger()));
        }

        /// <summary>
        /// The data access of the cache database: the provider (CacheProvider) and connection
        /// string (CacheConnection) of the connection, with its command timeout for the cache
        /// (CacheCommandTimeout).
        /// </summary>
        internal IDataAccess CreateCacheDataAccess()
        {
            string provider = GetConnectionProperty("CacheProvider");
            if (StringUtil.BH(provider))
                throw new DataAccessException("CacheException", "No provider for the cache database was configured. Set this with the CacheProvider property.");
            string connectionString = GetConnectionProperty("CacheConnection");
            if (StringUtil.BH(connectionString))
                throw new DataAccessException("CacheException", "The connection string to the cache was not configured. Set this with the CacheConnection property.");
            ArgumentDictionary settings = new ArgumentDictionary();
            settings.S("providername", provider);
            settings.S("connectionstring", connectionString);
            if (!StringUtil.BH(GetConnectionProperty("CacheCommandTimeout")))
                settings.S("commandtimeout", GetConnectionProperty("CacheCommandTimeout"));
            IDataConnection connection = new ConnectionProxy(settings, this);
            string name = provider.ToLowerInvariant();
            if (name.Contains("npgsql") || name.Contains("postgres"))
                return new PostgreSqlCatalogDriver(connection);
            throw new DataAccessException("CacheException", "The cache provider '" + provider + "' is not supported.");
        }

        internal void TestConnection()
        {
            GetDataAccess().TestConnection();
        }

        /// <summary>
        /// The option as a bool, or the default when the option is not set.
        /// </summary>
        internal bool Qd(DbOptions option, bool defaultValue)
        {
            object value = GetDbOption(option);
            if (value == null)
                return defaultValue;
            if (value is bool)
                return (bool)value;
            return StringUtil.ParseBoolean(value.ToString(), defaultValue);
        }

        /// <summary>
        /// Sets the isolation level that the next transaction takes.
        /// </summary>
        internal void q(int level)
        {
            isolationLevel = level;
        }

        /// <summary>
        /// Begins a transaction with the isolation level set by q.
        /// </summary>
        internal void E()
        {
            IDataAccess access = GetDataAccess();
            if (isolationLevel != -1)
                access.SetIsolationLevel(isolationLevel);
            access.BeginTransaction();
        }

        internal void CommitTransaction()
        {
            GetDataAccess().CommitTransaction();
        }

        internal void RollbackTransaction()
        {
            GetDataAccess().RollbackTransaction();
        }

        internal int GetConnectionTimeout()
        {
            return StringUtil.ToInt(GetConnectionProperty("timeout"), 30);
        }

        /// <summary>
        /// The integer property, or the default when it is not set.
        /// </summary>
        internal int df(string name, int defaultValue)
        {
            return StringUtil.ToInt(GetConnectionProperty(name), defaultValue);
        }

        internal void n(SchemaDefinitionBase definition)
        {
            schemaDefinition = definition;
        }

        internal static void t(TokenStoreFactoryAdapter factory)
        {
            tokenStoreFactory = factory;
        }

        /// <summary>
        /// The proxy client that the socket connections go through, set from the firewall settings.
        /// </summary>
        internal ProxyClient CQ()
        {
            if (proxyClient == null)
                proxyClient = ProxyClient.v.n();
            return proxyClient;
        }

        /// <summary>
        /// The session option the packet channel takes.
        /// </summary>
        internal string YQ()
        {
            string value = GetConnectionProperty("sessionoption");
            return StringUtil.BH(value) ? "0" : value;
        }

        /// <summary>The converter of this connection's values.</summary>
        internal ProxyClient z()
        {
            return CQ();
        }

        /// <summary>The option as an int, or the default when the option is not set.</summary>
        internal int QQ(DbOptions option, int defaultValue)
        {
            object value = GetDbOption(option);
            if (value == null)
                return defaultValue;
            if (value is int)
                return (int)value;
            return StringUtil.ToInt(value.ToString(), defaultValue);
        }

        /// <summary>True when statements go to the server as written (QueryPassthrough).</summary>
        internal bool YB()
        {
            return StringUtil.ParseBoolean(GetConnectionProperty("QueryPassthrough"), false);
        }

        /// <summary>The bool property, or the default when it is not set.</summary>
        internal bool du(string name, bool defaultValue)
        {
            return StringUtil.ParseBoolean(GetConnectionProperty(name), defaultValue);
        }

        /// <summary>
        /// The key of the pool that this connection belongs to: its properties, by name.
        /// </summary>
        internal string Yr()
        {
            System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>(ListConnectionPropertyNames());
            names.Sort(StringComparer.OrdinalIgnoreCase);
            System.Text.StringBuilder key = new System.Text.StringBuilder();
            foreach (string name in names)
                key.Append(name).Append('=').Append(GetConnectionProperty(name)).Append(';');
            return key.ToString();
        }

        /// <summary>The objects that this connection keeps by name ("fileutil", ...).</summary>
        internal ConnectionProperties<string, object> Yo()
        {
            return items;
        }

        private readonly ConnectionProperties<string, object> items = new ConnectionProperties<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>This connection is the one its context belongs to.</summary>
        public override ExtendedConnection Cr()
        {
            return this;
        }

        /// <summary>The keys that this connection's last INSERT generated.</summary>
        public override LastWriteKeys GetLastWriteKeys()
        {
            return generatedKeys;
        }

        private readonly LastWriteKeys generatedKeys = new LastWriteKeys();

        /// <summary>The columns of the table; the options say which details the caller needs.</summary>
        internal ColumnInfo[] L(string catalog, string schema, string table, ColumnQueryOptions options)
        {
            return GetColumns(catalog, schema, table);
        }

        /// <summary>The tables, and the views too when includeViews is set.</summary>
        internal TableInfoSet p(string catalog, string schema, string table, bool includeViews)
        {
            TableInfoSet tables = D(catalog, schema, table);
            if (includeViews)
                tables.Y(GetViews(catalog, schema, table));
            return tables;
        }

        internal TableInfoSet D(string catalog, string schema, string table)
        {
            return new TableInfoSet(GetTables(catalog, schema, table));
        }

        /// <summary>The bool property, or the default when it is not set.</summary>
        internal bool getConfigBool(string name, bool defaultValue)
        {
            return du(name, defaultValue);
        }

        internal void ReportLog(string message, int level, string category, string subcategory)
        {
            i(message, level, category, subcategory);
        }

        internal ColumnInfo[] GetColumns(string catalog, string schema, string table, ColumnQueryOptions options)
        {
            return GetColumns(catalog, schema, table);
        }

        internal PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table, object options)
        {
            return GetDataAccess().GetPrimaryKeys(catalog, schema, table);
        }

        internal ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType)
        {
            return GetDataAccess().GetForeignKeys(catalog, schema, table, keyType);
        }

        internal IndexInfo[] GetIndex(string catalog, string schema, string table, IndexQueryOptions options)
        {
            return GetDataAccess().GetIndexes(catalog, schema, table);
        }

        internal SpParameterInfo[] GetParam(string catalog, string schema, string procedure, ParameterQueryOptions options)
        {
            return GetProcedureParameters(catalog, schema, procedure);
        }

        internal ProviderDataTypeMap GetDataTypeMap()
        {
            return YT();
        }

        /// <summary>How type names are written: 0, the name alone.</summary>
        internal int GetTypeNameOptions()
        {
            return 0;
        }

        internal ProviderDataTypeMap YT()
        {
            if (typeMap == null)
                typeMap = new DefaultTypeMapper(this);
            return typeMap;
        }

        public override string GetCatalogName()
        {
            return GetConnectionProperty("database");
        }

        public override string GetSchemaName()
        {
            return null;
        }

        public override DevOpsConnector.ItemList<string> ListConnectionPropertyNames()
        {
            ExpressionList<string> names = new ExpressionList<string>();
            foreach (string key in properties.Keys)
                names.Add(key);
            return names;
        }

        public override string GetConnectionProperty(string name)
        {
            string value;
            if (name != null && properties.TryGetValue(StringUtil.Bp(name), out value))
                return value;
            return null;
        }

        public override void SetConnectionProperty(string name, string value)
        {
            properties.Put(StringUtil.Bp(name), value);
        }

        public override CatalogInfo[] GetCatalogs()
        {
            return GetDataAccess().GetCatalogs();
        }

        public override SchemaInfo[] GetSchemas(string catalog)
        {
            return GetDataAccess().GetSchemas(catalog);
        }

        public override TableInfo[] GetTables(string catalog, string schema, string table)
        {
            return GetDataAccess().GetTables(catalog, schema, table, new string[] { "TABLE" });
        }

        public override TableInfo[] GetViews(string catalog, string schema, string view)
        {
            return GetDataAccess().GetTables(catalog, schema, view, new string[] { "VIEW" });
        }

        public override ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            return GetDataAccess().GetColumns(catalog, schema, table);
        }

        public override SpInfo[] GetProcedures(string catalog, string schema, string procedure)
        {
            return GetDataAccess().GetProcedures(catalog, schema, procedure);
        }

        public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
        {
            return GetDataAccess().GetProcedureParameters(catalog, schema, procedure);
        }

        /// <summary>
        /// The options this provider sets; the others are unset (null).
        /// </summary>
        public override object GetDbOption(DbOptions option)
        {
            switch (option)
            {
                case DbOptions.SupportTransaction:
                    return true;
                default:
                    return null;
            }
        }

        public override void RegisterFunction(IFunction function)
        {
            FunctionRegistry.x(function);
        }

        public override IFunctionResolver GetFunctionResolver(SqlStatement statement)
        {
            return null;
        }

        public override ILogger GetLogger()
        {
            if (logger == null)
                logger = new SqlLogger();
            return logger;
        }
    }
}
