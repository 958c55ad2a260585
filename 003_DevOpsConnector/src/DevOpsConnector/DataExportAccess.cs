using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class DataExportAccess : EvdeFen.Sql.IDataAccess {
		/// <summary>
		/// Connection, transaction and setting calls are accepted and change nothing.
		/// </summary>
		public void BeginTransaction() { }
		public void CancelQuery(IDataStatement statement) { }
		public void CommitTransaction() { }
		public void Connect() { }
		public IDataStatement CreateStatement(SQLQuery query) { throw new NotImplementedException("DataExportAccess.CreateStatement"); }
		public void Disconnect() { }
		public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) { throw new NotImplementedException("DataExportAccess.ExecuteQuery"); }
		public bool GetAutoCommit() { throw new NotImplementedException("DataExportAccess.GetAutoCommit"); }
		public CatalogInfo[] GetCatalogs() { throw new NotImplementedException("DataExportAccess.GetCatalogs"); }
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) { throw new NotImplementedException("DataExportAccess.GetColumns"); }
		public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { throw new NotImplementedException("DataExportAccess.GetForeignKeys"); }
		public IndexInfo[] GetIndexes(string catalog, string schema, string table) { throw new NotImplementedException("DataExportAccess.GetIndexes"); }
		public int GetIsolationLevel() { throw new NotImplementedException("DataExportAccess.GetIsolationLevel"); }
		public IDataAccess GetNext() { throw new NotImplementedException("DataExportAccess.GetNext"); }
		public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { throw new NotImplementedException("DataExportAccess.GetPrimaryKeys"); }
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { throw new NotImplementedException("DataExportAccess.GetProcedureParameters"); }
		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { throw new NotImplementedException("DataExportAccess.GetProcedures"); }
		public SchemaInfo[] GetSchemas(string catalog) { throw new NotImplementedException("DataExportAccess.GetSchemas"); }
		public TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { throw new NotImplementedException("DataExportAccess.GetTables"); }
		public PreparedResult PrepareQuery(IDataStatement statement) { throw new NotImplementedException("DataExportAccess.PrepareQuery"); }
		public void Reset() { }
		public void RollbackTransaction() { }
		public void SetAutoCommit(bool commitOption) { }
		public void SetIsolationLevel(int level) { }
		public void TestConnection() { }
		/// <summary>
		/// The arguments are accepted and not kept.
		/// </summary>
		internal DataExportAccess(params object[] args) { }
	}
}
