using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Methods returning void, including the connection, transaction and setter calls, complete
	/// without doing anything. Every method that returns a value throws NotImplementedException.
	/// </summary>
	internal class ConnectedDataAccess : EvdeFen.Sql.IDataAccess {
		/// <summary>
		/// Begin, commit and rollback do nothing, so no transaction is ever opened, and
		/// SetAutoCommit has no effect on them.
		/// </summary>
		public void BeginTransaction() { }
		public void CancelQuery(IDataStatement statement) { }
		public void CommitTransaction() { }
		public void Connect() { }
		public IDataStatement CreateStatement(SQLQuery query) { throw new NotImplementedException("ConnectedDataAccess.CreateStatement"); }
		public void Disconnect() { }
		public IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior) { throw new NotImplementedException("ConnectedDataAccess.ExecuteQuery"); }
		/// <summary>
		/// GetAutoCommit throws even after SetAutoCommit has been called, since the setter stores
		/// nothing.
		/// </summary>
		public bool GetAutoCommit() { throw new NotImplementedException("ConnectedDataAccess.GetAutoCommit"); }
		public CatalogInfo[] GetCatalogs() { throw new NotImplementedException("ConnectedDataAccess.GetCatalogs"); }
		public ColumnInfo[] GetColumns(string catalog, string schema, string table) { throw new NotImplementedException("ConnectedDataAccess.GetColumns"); }
		public ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { throw new NotImplementedException("ConnectedDataAccess.GetForeignKeys"); }
		public IndexInfo[] GetIndexes(string catalog, string schema, string table) { throw new NotImplementedException("ConnectedDataAccess.GetIndexes"); }
		public int GetIsolationLevel() { throw new NotImplementedException("ConnectedDataAccess.GetIsolationLevel"); }
		public IDataAccess GetNext() { throw new NotImplementedException("ConnectedDataAccess.GetNext"); }
		public PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { throw new NotImplementedException("ConnectedDataAccess.GetPrimaryKeys"); }
		public SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { throw new NotImplementedException("ConnectedDataAccess.GetProcedureParameters"); }
		public SpInfo[] GetProcedures(string catalog, string schema, string procedure) { throw new NotImplementedException("ConnectedDataAccess.GetProcedures"); }
		public SchemaInfo[] GetSchemas(string catalog) { throw new NotImplementedException("ConnectedDataAccess.GetSchemas"); }
		public TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { throw new NotImplementedException("ConnectedDataAccess.GetTables"); }
		public PreparedResult PrepareQuery(IDataStatement statement) { throw new NotImplementedException("ConnectedDataAccess.PrepareQuery"); }
		public void Reset() { }
		public void RollbackTransaction() { }
		public void SetAutoCommit(bool commitOption) { }
		public void SetIsolationLevel(int level) { }
		/// <summary>
		/// TestConnection returns normally without contacting anything, so its success says nothing
		/// about reachability.
		/// </summary>
		public void TestConnection() { }
		internal ConnectedDataAccess(params object[] args) { }
	}
}
