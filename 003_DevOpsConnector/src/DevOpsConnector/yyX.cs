using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Void IDataAccess members have empty bodies. Connect, the transaction calls, Reset and the
	/// setters may be called in any order and any number of times with no state change.
	/// </summary>
	internal class yyX : EvdeFen.Sql.IDataAccess {
		public void BeginTransaction() { }
		public void CancelQuery(IDataStatement statement) { }
		public void CommitTransaction() { }
		public void Connect() { }
		public IDataStatement CreateStatement(SQLQuery query) { throw new NotImplementedException("yyX.CreateStatement"); }
		public void Disconnect() { }
		public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) { throw new NotImplementedException("yyX.ExecuteQuery"); }
		public bool GetAutoCommit() { throw new NotImplementedException("yyX.GetAutoCommit"); }
		public CatalogInfo[] GetCatalogs() { throw new NotImplementedException("yyX.GetCatalogs"); }
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) { throw new NotImplementedException("yyX.GetColumns"); }
		public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { throw new NotImplementedException("yyX.GetForeignKeys"); }
		public IndexInfo[] GetIndexes(string catalog, string schema, string table) { throw new NotImplementedException("yyX.GetIndexes"); }
		public int GetIsolationLevel() { throw new NotImplementedException("yyX.GetIsolationLevel"); }
		public IDataAccess GetNext() { throw new NotImplementedException("yyX.GetNext"); }
		public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { throw new NotImplementedException("yyX.GetPrimaryKeys"); }
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { throw new NotImplementedException("yyX.GetProcedureParameters"); }
		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { throw new NotImplementedException("yyX.GetProcedures"); }
		public SchemaInfo[] GetSchemas(string catalog) { throw new NotImplementedException("yyX.GetSchemas"); }
		public TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { throw new NotImplementedException("yyX.GetTables"); }
		public PreparedResult PrepareQuery(IDataStatement statement) { throw new NotImplementedException("yyX.PrepareQuery"); }
		public void Reset() { }
		public void RollbackTransaction() { }
		public void SetAutoCommit(bool commitOption) { }
		public void SetIsolationLevel(int level) { }
		public void TestConnection() { }
		internal yyX(params object[] args) { }
	}
}
