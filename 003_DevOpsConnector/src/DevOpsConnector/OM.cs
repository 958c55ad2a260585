using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class OM : EvdeFen.Sql.IDataAccess {
		/// <summary>
		/// The connection and transaction calls return without doing anything, so nothing is
		/// grouped or undone through this access.
		/// </summary>
		public void BeginTransaction() { }
		public void CancelQuery(IDataStatement statement) { }
		public void CommitTransaction() { }
		public void Connect() { }
		public IDataStatement CreateStatement(SQLQuery query) { throw new NotImplementedException("OM.CreateStatement"); }
		public void Disconnect() { }
		public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) { throw new NotImplementedException("OM.ExecuteQuery"); }
		public bool GetAutoCommit() { throw new NotImplementedException("OM.GetAutoCommit"); }
		public CatalogInfo[] GetCatalogs() { throw new NotImplementedException("OM.GetCatalogs"); }
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) { throw new NotImplementedException("OM.GetColumns"); }
		public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { throw new NotImplementedException("OM.GetForeignKeys"); }
		public IndexInfo[] GetIndexes(string catalog, string schema, string table) { throw new NotImplementedException("OM.GetIndexes"); }
		public int GetIsolationLevel() { throw new NotImplementedException("OM.GetIsolationLevel"); }
		public IDataAccess GetNext() { throw new NotImplementedException("OM.GetNext"); }
		public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { throw new NotImplementedException("OM.GetPrimaryKeys"); }
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { throw new NotImplementedException("OM.GetProcedureParameters"); }
		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { throw new NotImplementedException("OM.GetProcedures"); }
		public SchemaInfo[] GetSchemas(string catalog) { throw new NotImplementedException("OM.GetSchemas"); }
		public TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { throw new NotImplementedException("OM.GetTables"); }
		public PreparedResult PrepareQuery(IDataStatement statement) { throw new NotImplementedException("OM.PrepareQuery"); }
		public void Reset() { }
		public void RollbackTransaction() { }
		/// <summary>
		/// The auto-commit flag and the isolation level are not stored.
		/// </summary>
		public void SetAutoCommit(bool commitOption) { }
		public void SetIsolationLevel(int level) { }
		public void TestConnection() { }
		internal dynamic m(params object[] args) { throw new NotImplementedException("OM.m"); }
		internal OM(params object[] args) { }
		internal dynamic k() { throw new NotImplementedException("OM.k"); }
	}
}
