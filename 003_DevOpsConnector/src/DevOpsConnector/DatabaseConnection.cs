using System;
using EvdeFen.Cache;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A cache database reached through the ADO.NET provider its loader names: the data access the
	/// cache factory (CacheAccessFactory) makes for a CacheProvider, and the inner access that MariaDbDataAccess
	/// hands its work to. Its connection string is the connection's connectionstring setting.
	/// </summary>
	internal class DatabaseConnection : RealDbDataAccess {
		private readonly string providerName;
		private readonly ProviderTypeInfo loader;

		public DatabaseConnection(IDataConnection connection, string providerName, ProviderTypeInfo loader) : base(connection) {
			this.providerName = providerName;
			this.loader = loader;
		}

		protected internal override string GetProviderName() {
			return providerName;
		}

		protected internal override string BuildConnectionString(CacheDictionary<string, string> j) {
			return dataConnection.GetConnectionProperty("connectionstring");
		}

		protected internal override ProviderTypeInfo CreateQueryProcessor(string j, string aa, CacheDictionary<string, string> ab) {
			return loader;
		}

		/// <summary>
		/// Copies the source table's rows into the target in the one statement the provider has
		/// for it, updating the rows whose key columns match.
		/// </summary>
		public override void MergeRows(SqlTable j, SqlTable aa, QueryContext ab) {
			ColumnInfo[] columns = GetColumns(aa.GetCatalog(), aa.GetSchema(), aa.GetName());
			ItemList<string> names = new ItemList<string>();
			System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>();
			foreach (ColumnInfo column in columns) {
				if (column.GetIsKey()) keys.Add(names.GetCount());
				names.Add(column.GetColumnName());
			}
			string merge = GetQueryProcessor().v(BuildTableName(aa), BuildTableName(j), names, keys.ToArray());
			if (merge == null) {
				base.MergeRows(j, aa, ab);
				return;
			}
			ExecuteNonQueryStatement(new SQLQuery(new SqlParser(merge, (SqlStatement)null, StatementType.UNKNOWN), 1), null, 0);
		}

		/// <summary>
		/// The key columns of the table, from the standard information_schema views that
		/// PostgreSQL and MariaDB both have: the table of the connection's database (a PostgreSQL
		/// catalog, a MariaDB schema), in the schema given, if any.
		/// </summary>
		internal override ItemList<string> GetPrimaryKeyColumnNames(string j, string aa, string ab) {
			QueryParameterCollection parameters = new QueryParameterCollection();
			parameters.Add(new QueryParameter("keytable", ab));
			parameters.Add(new QueryParameter("keydatabase", StringUtil.QL(j) ? connection.Database : j));
			string sql = "SELECT k.column_name FROM information_schema.table_constraints t JOIN information_schema.key_column_usage k"
				+ " ON k.constraint_name = t.constraint_name AND k.table_schema = t.table_schema AND k.table_name = t.table_name"
				+ " WHERE t.constraint_type = 'PRIMARY KEY' AND t.table_name = @keytable AND (k.table_catalog = @keydatabase OR k.table_schema = @keydatabase)";
			if (!StringUtil.QL(aa)) {
				parameters.Add(new QueryParameter("keyschema", aa));
				sql += " AND t.table_schema = @keyschema";
			}
			ItemList<string> names = new ItemList<string>();
			ResultReader reader = RunSimpleQuery(sql + " ORDER BY k.ordinal_position", parameters);
			try {
				while (reader.q()) {
					names.Add(reader.R("column_name"));
				}
			} finally {
				reader.n();
			}
			return names;
		}

		/// <summary>
		/// The type code of a column type the provider names, also by PostgreSQL's own short
		/// names (int4, varchar, timestamptz...).
		/// </summary>
		protected internal override int MapSqlTypeName(string j) {
			switch ((j ?? "").ToLowerInvariant()) {
				case "int2": return 10;
				case "int4": return 11;
				case "int8": return 12;
				case "float4": return 15;
				case "float8": case "double precision": return 8;
				case "bool": return 3;
				case "timestamp": case "timestamptz": case "timestamp without time zone": case "timestamp with time zone": return 6;
				case "bytea": return 1;
				default: return base.MapSqlTypeName(j);
			}
		}

		/// <summary>
		/// The data types a new cache table is made of (sys_datatypes). MySQL and MariaDB take a
		/// text column with its length up to 255 characters, and a longer one as LONGTEXT (a row
		/// of many long VARCHAR columns passes the row size MySQL allows); flags as BOOL and times
		/// as DATETIME. Each answers to its own name in a CREATE TABLE (FindTypeInfosByName).
		/// </summary>
		protected internal override ChangeList CreateTypeMappings() {
			ChangeList types = base.CreateTypeMappings();
			if (!IsMySql()) {
				return types;
			}
			ChangeList mysql = new ChangeList();
			mysql.Add(new ColumnTypeMap { H = "VARCHAR", U = 16, i = 255, N = "VARCHAR({0})", e = "length", g = "VARCHAR", y = new string[] { "VARCHAR" }, j = false, Q = true, D = null, p = null });
			mysql.Add(new ColumnTypeMap { H = "LONGTEXT", U = 16, i = int.MaxValue, N = "LONGTEXT", e = null, g = "LONGTEXT", y = new string[] { "LONGTEXT" }, j = false, Q = true, D = null, p = null });
			mysql.Add(new ColumnTypeMap { H = "BOOL", U = 3, i = 1, N = "BOOL", e = null, g = "BOOL", y = new string[] { "BOOL" }, j = true, Q = true, D = null, p = null });
			mysql.Add(new ColumnTypeMap { H = "DATETIME", U = 6, i = 8, N = "DATETIME", e = null, g = "DATETIME", y = new string[] { "DATETIME" }, j = true, Q = true, D = null, p = null });
			for (int index = 0; index < types.n(); index++) {
				ColumnTypeMap type = (ColumnTypeMap)types.q(index);
				if (type.U != 16 && type.U != 3 && type.U != 6) {
					mysql.Add(type);
				}
			}
			return mysql;
		}

		private bool IsMySql() {
			string name = (providerName ?? "").ToLowerInvariant();
			return name.Contains("mysql") || name.Contains("maria");
		}

		protected internal override MetadataOptions CreateQueryModifier() {
			return new MetadataOptions(this, false, true);
		}
	}
}
