using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>A layer of data access: what it does not handle goes to the layer below it.</summary>
    abstract class DataAccessLayer : IDataAccess {
        protected readonly IDataConnection Connection;
        protected readonly IDataAccess Inner;
        /// <summary>
        /// Inner is null for the bottom layer. Every member then falls back to the connection, an
        /// empty array or null, or does nothing.
        /// </summary>
        protected DataAccessLayer(IDataConnection connection, IDataAccess inner) { Connection = connection; Inner = inner; }
        public virtual IDataAccess GetNext() { return Inner; }
        /// <summary>
        /// With no inner layer the isolation level is 0 and auto-commit is true.
        /// </summary>
        public virtual int GetIsolationLevel() { return Inner == null ? 0 : Inner.GetIsolationLevel(); }
        public virtual bool GetAutoCommit() { return Inner == null || Inner.GetAutoCommit(); }
        /// <summary>
        /// Catalog, schema, table, column and procedure lookups fall back to the connection. Keys
        /// and indexes have no such fallback and come back empty.
        /// </summary>
        public virtual CatalogInfo[] GetCatalogs() { return Inner == null ? Connection.GetCatalogs() : Inner.GetCatalogs(); }
        public virtual SchemaInfo[] GetSchemas(string catalog) { return Inner == null ? Connection.GetSchemas(catalog) : Inner.GetSchemas(catalog); }
        /// <summary>
        /// With no inner layer the types filter is dropped, because the connection's GetTables
        /// takes none.
        /// </summary>
        public virtual TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { return Inner == null ? Connection.GetTables(catalog, schema, table) : Inner.GetTables(catalog, schema, table, types); }
        public virtual ColumnInfo[] GetColumns(string catalog, string schema, string table) { return Inner == null ? Connection.GetColumns(catalog, schema, table) : Inner.GetColumns(catalog, schema, table); }
        public virtual PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { return Inner == null ? new PrimaryKeyInfo[0] : Inner.GetPrimaryKeys(catalog, schema, table); }
        public virtual ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { return Inner == null ? new ForeignKeyInfo[0] : Inner.GetForeignKeys(catalog, schema, table, keyType); }
        public virtual IndexInfo[] GetIndexes(string catalog, string schema, string table) { return Inner == null ? new IndexInfo[0] : Inner.GetIndexes(catalog, schema, table); }
        public virtual SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return Inner == null ? Connection.GetProcedures(catalog, schema, procedure) : Inner.GetProcedures(catalog, schema, procedure); }
        public virtual SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return Inner == null ? Connection.GetProcedureParameters(catalog, schema, procedure) : Inner.GetProcedureParameters(catalog, schema, procedure); }
        /// <summary>
        /// With no inner layer, statement creation, preparation and execution return null, so the
        /// bottom layer has to override them.
        /// </summary>
        public virtual IDataStatement CreateStatement(SQLQuery query) { return Inner == null ? null : Inner.CreateStatement(query); }
        public virtual PreparedResult PrepareQuery(IDataStatement statement) { return Inner == null ? null : Inner.PrepareQuery(statement); }
        public virtual IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) { return Inner == null ? null : Inner.ExecuteQuery(statement, parameters, behavior); }
        /// <summary>
        /// Connection and transaction calls pass straight down. At the bottom they do nothing.
        /// </summary>
        public virtual void TestConnection() { if (Inner != null) { Inner.TestConnection(); } }
        public virtual void Connect() { if (Inner != null) { Inner.Connect(); } }
        public virtual void Disconnect() { if (Inner != null) { Inner.Disconnect(); } }
        public virtual void Reset() { if (Inner != null) { Inner.Reset(); } }
        public virtual void SetAutoCommit(bool commitOption) { if (Inner != null) { Inner.SetAutoCommit(commitOption); } }
        public virtual void BeginTransaction() { if (Inner != null) { Inner.BeginTransaction(); } }
        public virtual void CommitTransaction() { if (Inner != null) { Inner.CommitTransaction(); } }
        public virtual void RollbackTransaction() { if (Inner != null) { Inner.RollbackTransaction(); } }
        public virtual void SetIsolationLevel(int level) { if (Inner != null) { Inner.SetIsolationLevel(level); } }
        public virtual void CancelQuery(IDataStatement statement) { if (Inner != null) { Inner.CancelQuery(statement); } }
    }
}
