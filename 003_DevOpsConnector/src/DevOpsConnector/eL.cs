using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Every void IDataAccess member returns at once with no side effect. Connect,
	/// BeginTransaction, CommitTransaction, RollbackTransaction and Disconnect may therefore be
	/// called in any order and any number of times.
	/// </summary>
	internal class eL : EvdeFen.Sql.IDataAccess {
		public void BeginTransaction() { }
		public void CancelQuery(IDataStatement statement) { }
		public void CommitTransaction() { }
		public void Connect() { }
		public IDataStatement CreateStatement(SQLQuery query) { throw new NotImplementedException("eL.CreateStatement"); }
		public void Disconnect() { }
		public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) { throw new NotImplementedException("eL.ExecuteQuery"); }
		public bool GetAutoCommit() { throw new NotImplementedException("eL.GetAutoCommit"); }
		public CatalogInfo[] GetCatalogs() { throw new NotImplementedException("eL.GetCatalogs"); }
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) { throw new NotImplementedException("eL.GetColumns"); }
		public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { throw new NotImplementedException("eL.GetForeignKeys"); }
		public IndexInfo[] GetIndexes(string catalog, string schema, string table) { throw new NotImplementedException("eL.GetIndexes"); }
		public int GetIsolationLevel() { throw new NotImplementedException("eL.GetIsolationLevel"); }
		public IDataAccess GetNext() { throw new NotImplementedException("eL.GetNext"); }
		public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { throw new NotImplementedException("eL.GetPrimaryKeys"); }
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { throw new NotImplementedException("eL.GetProcedureParameters"); }
		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { throw new NotImplementedException("eL.GetProcedures"); }
		public SchemaInfo[] GetSchemas(string catalog) { throw new NotImplementedException("eL.GetSchemas"); }
		public TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { throw new NotImplementedException("eL.GetTables"); }
		public PreparedResult PrepareQuery(IDataStatement statement) { throw new NotImplementedException("eL.PrepareQuery"); }
		public void Reset() { }
		public void RollbackTransaction() { }
		public void SetAutoCommit(bool commitOption) { }
		public void SetIsolationLevel(int level) { }
		public void TestConnection() { }
		internal dynamic R(params object[] args) { throw new NotImplementedException("eL.R"); }
		internal dynamic h(params object[] args) { throw new NotImplementedException("eL.h"); }
		internal eL(params object[] args) { }
	}
}
