using System;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>A layer of data access: what it does not handle goes to the layer below it.</summary>
    abstract class DataAccessLayer : IDataAccess {
        protected readonly IDataConnection Connection;
        protected readonly IDataAccess Inner;
        protected DataAccessLayer(IDataConnection connection, IDataAccess inner) { Connection = connection; Inner = inner; }
        public IDataAccess GetNext() { return Inner; }
        public int GetIsolationLevel() { return Inner == null ? 0 : Inner.GetIsolationLevel(); }
        public bool GetAutoCommit() { return Inner == null || Inner.GetAutoCommit(); }
        public CatalogInfo[] GetCatalogs() { return Inner == null ? Connection.GetCatalogs() : Inner.GetCatalogs(); }
        public SchemaInfo[] GetSchemas(string catalog) { return Inner == null ? Connection.GetSchemas(catalog) : Inner.GetSchemas(catalog); }
        public TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { return Inner == null ? Connection.GetTables(catalog, schema, table) : Inner.GetTables(catalog, schema, table, types); }
        public ColumnInfo[] GetColumns(string catalog, string schema, string table) { return Inner == null ? Connection.GetColumns(catalog, schema, table) : Inner.GetColumns(catalog, schema, table); }
        public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { return Inner == null ? new PrimaryKeyInfo[0] : Inner.GetPrimaryKeys(catalog, schema, table); }
        public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { return Inner == null ? new ForeignKeyInfo[0] : Inner.GetForeignKeys(catalog, schema, table, keyType); }
        public IndexInfo[] GetIndexes(string catalog, string schema, string table) { return Inner == null ? new IndexInfo[0] : Inner.GetIndexes(catalog, schema, table); }
        public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return Inner == null ? Connection.GetProcedures(catalog, schema, procedure) : Inner.GetProcedures(catalog, schema, procedure); }
        public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return Inner == null ? Connection.GetProcedureParameters(catalog, schema, procedure) : Inner.GetProcedureParameters(catalog, schema, procedure); }
        public IDataStatement CreateStatement(SQLQuery query) { return Inner == null ? null : Inner.CreateStatement(query); }
        public PreparedResult PrepareQuery(IDataStatement statement) { return Inner == null ? null : Inner.PrepareQuery(statement); }
        public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) { return Inner == null ? null : Inner.ExecuteQuery(statement, parameters, behavior); }
        public void TestConnection() { if (Inner != null) { Inner.TestConnection(); } }
        public void Connect() { if (Inner != null) { Inner.Connect(); } }
        public void Disconnect() { if (Inner != null) { Inner.Disconnect(); } }
        public void Reset() { if (Inner != null) { Inner.Reset(); } }
        public void SetAutoCommit(bool commitOption) { if (Inner != null) { Inner.SetAutoCommit(commitOption); } }
        public void BeginTransaction() { if (Inner != null) { Inner.BeginTransaction(); } }
        public void CommitTransaction() { if (Inner != null) { Inner.CommitTransaction(); } }
        public void RollbackTransaction() { if (Inner != null) { Inner.RollbackTransaction(); } }
        public void SetIsolationLevel(int level) { if (Inner != null) { Inner.SetIsolationLevel(level); } }
        public void CancelQuery(IDataStatement statement) { if (Inner != null) { Inner.CancelQuery(statement); } }
    }
}
