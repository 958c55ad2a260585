namespace EvdeFen.Sql
{
    /// <summary>
    /// A data access that hands every call to the next one in the chain; subclasses override
    /// the calls they change.
    /// </summary>
    public class ProxyIDataAccess : IDataAccess
    {
        protected IDataConnection _connection;
        /// <summary>
        /// Every forwarding call dereferences this, so it must be non-null for any call a subclass
        /// does not override.
        /// </summary>
        protected IDataAccess _next;

        public ProxyIDataAccess(IDataConnection connection, IDataAccess next)
        {
            _connection = connection;
            _next = next;
        }

        public virtual IDataAccess GetNext() { return _next; }
        /// <summary>
        /// Returns this proxy's own connection, not the next one's, and cannot be overridden.
        /// </summary>
        public IDataConnection GetDataConnection() { return _connection; }
        public virtual int GetIsolationLevel() { return _next.GetIsolationLevel(); }
        public virtual bool GetAutoCommit() { return _next.GetAutoCommit(); }
        public virtual CatalogInfo[] GetCatalogs() { return _next.GetCatalogs(); }
        public virtual SchemaInfo[] GetSchemas(string catalog) { return _next.GetSchemas(catalog); }
        public virtual TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { return _next.GetTables(catalog, schema, table, types); }
        public virtual ColumnInfo[] GetColumns(string catalog, string schema, string table) { return _next.GetColumns(catalog, schema, table); }
        public virtual PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { return _next.GetPrimaryKeys(catalog, schema, table); }
        public virtual ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { return _next.GetForeignKeys(catalog, schema, table, keyType); }
        public virtual IndexInfo[] GetIndexes(string catalog, string schema, string table) { return _next.GetIndexes(catalog, schema, table); }
        public virtual SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return _next.GetProcedures(catalog, schema, procedure); }
        public virtual SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return _next.GetProcedureParameters(catalog, schema, procedure); }
        public virtual IDataStatement CreateStatement(SQLQuery query) { return _next.CreateStatement(query); }
        public virtual PreparedResult PrepareQuery(IDataStatement statement) { return _next.PrepareQuery(statement); }
        public virtual IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) { return _next.ExecuteQuery(statement, commandParameters, behavior); }
        public virtual void TestConnection() { _next.TestConnection(); }
        public virtual void Connect() { _next.Connect(); }
        public virtual void Disconnect() { _next.Disconnect(); }
        public virtual void Reset() { _next.Reset(); }
        public virtual void SetAutoCommit(bool commitOption) { _next.SetAutoCommit(commitOption); }
        public virtual void BeginTransaction() { _next.BeginTransaction(); }
        public virtual void CommitTransaction() { _next.CommitTransaction(); }
        public virtual void RollbackTransaction() { _next.RollbackTransaction(); }
        public virtual void SetIsolationLevel(int level) { _next.SetIsolationLevel(level); }
        public virtual void CancelQuery(IDataStatement statement) { _next.CancelQuery(statement); }
        /// <summary>
        /// Close is not forwarded, so closing a proxy leaves the rest of the chain open. A subclass
        /// that must close it overrides this method.
        /// </summary>
        public virtual void Close() { }
    }
}
