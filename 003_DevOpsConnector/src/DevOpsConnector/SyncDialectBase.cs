using System.Collections.Concurrent;
using System.Data;
using System.Management;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Every member is a virtual hook with an empty body. Void members do nothing, and the others
	/// return the default of their type, which is null for reference types. A subclass overrides
	/// only what its provider needs, and callers must allow for null from any hook left alone.
	/// </summary>
	internal class SyncDialectBase {
		/// <summary>
		/// This is a separate overload from the four-argument void CreateTempTable below. A call
		/// with a select string and key list resolves to that one and never reaches this.
		/// </summary>
		public virtual SqlTable CreateTempTable(SqlTable originalTableName, SqlTable tableName, bool dropExisting, MergeOptions colInfo) {
			return default(SqlTable);
		}

		public virtual void MergeRows(SqlTable originalTable, SqlTable tempTable, MergeOptions colInfo) {
		}

		public virtual MergeResult ReadTableResult(IResultSet rs, SqlTable table, MergeOptions tableInfo) {
			return default(MergeResult);
		}

		/// <summary>
		/// ResolveStatementText, TranslateStatement and BuildQueryText share one signature but are
		/// independent hooks. Overriding one leaves the other two returning null.
		/// </summary>
		public virtual string ResolveStatementText(SqlStatement statement) {
			return default(string);
		}

		protected internal virtual DriverLoader CreateQueryProcessor(string catalog, string schema, CacheDictionary<string, string> properties) {
			return default(DriverLoader);
		}

		protected internal virtual ITransferEngine CreateVerbosityLogger() {
			return default(ITransferEngine);
		}

		/// <summary>
		/// This is distinct from GetColumnTypes although both return ChangeList, so each must be
		/// overridden on its own.
		/// </summary>
		protected internal virtual ChangeList CreateTypeMappings() {
			return default(ChangeList);
		}

		protected internal virtual string GetProviderName() {
			return default(string);
		}

		protected internal virtual MetadataOptions CreateQueryModifier() {
			return default(MetadataOptions);
		}

		public virtual string TranslateStatement(SqlStatement statement) {
			return default(string);
		}

		public virtual string GetTempTableKeyword(bool temporary) {
			return default(string);
		}

		public virtual void CreateTempTable(SqlTable table, string selectSql, string primaryKeys, bool temporary) {
		}

		public virtual SqlTable PrepareTempTable(SqlTable table, SqlTable tempTable, bool dropExisting, MergeOptions tempObjInfo) {
			return default(SqlTable);
		}

		public virtual void ApplySyncChanges(SqlTable table, SqlTable tempTable, MergeOptions options) {
		}

		public virtual EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return default(EvdeFen.Sql.ColumnInfo[]);
		}

		public virtual void RebuildIndexes(EvdeFen.Sql.SqlTable table) {
		}

		public virtual void Connect() {
		}

		public virtual void DisableIndexes(EvdeFen.Sql.SqlTable table) {
		}



		/// <summary>
		/// GetDialect and GetChangeHandler both return Dialect2 and are independent; the base gives
		/// null from each.
		/// </summary>
		public virtual Dialect2 GetDialect() {
			return default(Dialect2);
		}

		public virtual void OnTableCleared(EvdeFen.Sql.SqlTable table) {
		}

		internal virtual ItemList<string> GetPrimaryKeyColumnNames(string catalog, string schema, string table) {
			return default(ItemList<string>);
		}

		public virtual MergeResult ReadColumnDefinitions(EvdeFen.Sql.IResultSet resultSet, EvdeFen.Sql.SqlTable table, MergeOptions options) {
			return default(MergeResult);
		}


		protected internal virtual ChangeList GetColumnTypes() {
			return default(ChangeList);
		}

		public virtual Dialect2 GetChangeHandler() {
			return default(Dialect2);
		}

		protected internal virtual string PassThroughText(string text, EvdeFen.Sql.QueryParameterCollection parameters) {
			return default(string);
		}

		public virtual string BuildQueryText(EvdeFen.Sql.SqlStatement statement) {
			return default(string);
		}

		public virtual void ConfigureReplication(EvdeFen.Sql.SqlTable table) {
		}

		/// <summary>
		/// Like CreateQueryProcessor this yields a DriverLoader, but it is built from a name and
		/// connection string rather than a catalog and schema.
		/// </summary>
		protected internal virtual DriverLoader CreateDescriptor(string name, string connectionString, CacheDictionary<string, string> properties) {
			return default(DriverLoader);
		}
	}
}
