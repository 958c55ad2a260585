using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Every void IDataAccess member returns at once with no side effect. Connection, transaction
	/// and setting calls may be made in any order and repeated without changing state.
	/// </summary>
	internal class yrG : EvdeFen.Sql.IDataAccess {
		public void BeginTransaction() { }
		public void CancelQuery(IDataStatement statement) { }
		public void CommitTransaction() { }
		public void Connect() { }
		public IDataStatement CreateStatement(SQLQuery query) { throw new NotImplementedException("yrG.CreateStatement"); }
		public void Disconnect() { }
		public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) { throw new NotImplementedException("yrG.ExecuteQuery"); }
		public bool GetAutoCommit() { throw new NotImplementedException("yrG.GetAutoCommit"); }
		public CatalogInfo[] GetCatalogs() { throw new NotImplementedException("yrG.GetCatalogs"); }
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) { throw new NotImplementedException("yrG.GetColumns"); }
		public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { throw new NotImplementedException("yrG.GetForeignKeys"); }
		public IndexInfo[] GetIndexes(string catalog, string schema, string table) { throw new NotImplementedException("yrG.GetIndexes"); }
		public int GetIsolationLevel() { throw new NotImplementedException("yrG.GetIsolationLevel"); }
		public IDataAccess GetNext() { throw new NotImplementedException("yrG.GetNext"); }
		public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { throw new NotImplementedException("yrG.GetPrimaryKeys"); }
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { throw new NotImplementedException("yrG.GetProcedureParameters"); }
		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { throw new NotImplementedException("yrG.GetProcedures"); }
		public SchemaInfo[] GetSchemas(string catalog) { throw new NotImplementedException("yrG.GetSchemas"); }
		public TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { throw new NotImplementedException("yrG.GetTables"); }
		public PreparedResult PrepareQuery(IDataStatement statement) { throw new NotImplementedException("yrG.PrepareQuery"); }
		public void Reset() { }
		public void RollbackTransaction() { }
		public void SetAutoCommit(bool commitOption) { }
		public void SetIsolationLevel(int level) { }
		public void TestConnection() { }
		internal yrG(params object[] args) { }
	}
}
