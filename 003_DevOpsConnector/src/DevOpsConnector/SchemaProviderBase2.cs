using System.Data.Common;
using System.Data;
using System.Linq;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Each method is a virtual hook. The base version ignores its arguments and returns null, 0 or
	/// the type's default.
	/// </summary>
	internal class SchemaProviderBase2 {
		public virtual ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) {
			return default(ForeignKeyInfo[]);
		}

		protected internal virtual TableInfo[] ReadTableInfos(string catalog, string schema, bool baseTables) {
			return default(TableInfo[]);
		}

		protected internal virtual MetadataOptions CreateQueryModifier() {
			return default(MetadataOptions);
		}

		protected internal virtual DriverLoader CreateQueryProcessor(string name, string value, CacheDictionary<string, string> properties) {
			return default(DriverLoader);
		}

		/// <summary>
		/// Returns 0 for every type name.
		/// </summary>
		protected internal virtual int MapSqlTypeName(string typeName) {
			return default(int);
		}

		/// <summary>
		/// Returns default(DbType), which is DbType.AnsiString, whatever type is passed in.
		/// </summary>
		protected internal virtual DbType MapDbType(DbType type) {
			return default(DbType);
		}

		public virtual SchemaInfo[] GetSchemas(string catalog) {
			return default(SchemaInfo[]);
		}

		protected internal virtual object ConvertTimeValue(object value, int type, int size) {
			return default(object);
		}

		protected internal virtual ChangeList CreateTypeMappings() {
			return default(ChangeList);
		}

		public virtual ColumnInfo[] GetColumns(string catalog, string schema, string table) {
			return default(ColumnInfo[]);
		}

		public virtual TableInfo[] GetTables(string catalog, string schema, string table, string[] tableTypes) {
			return default(TableInfo[]);
		}

		public virtual SpInfo[] GetProcedures(string catalog, string schema, string procedure) {
			return default(SpInfo[]);
		}

		public virtual SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) {
			return default(SpParameterInfo[]);
		}

		public virtual PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) {
			return default(PrimaryKeyInfo[]);
		}
	}
}
