using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The in-memory metadata store behind CachingMetaCache: each write (Hi, xm, W, Vt, VV, Vx, Vp,
	/// VH, o) keeps its rows under the keys it was given, and each read answers from them or
	/// returns null (a miss, so MetadataCacheContext asks the source and writes the answer here).
	/// Tables and columns stored under a wider key (no table: every table of the source) answer a
	/// read of one table by its name. sl (close) forgets everything.
	/// </summary>
	internal class InMemoryMetadataStore : MetadataStore {
		private readonly Dictionary<string, Array> rows = new Dictionary<string, Array>(StringComparer.OrdinalIgnoreCase);

		private static string Key(string kind, params string[] parts) {
			return kind + "|" + string.Join("|", Array.ConvertAll(parts, p => p ?? ""));
		}

		private void Put(string key, Array value) {
			lock (rows) {
				if (value == null) {
					rows.Remove(key);
				} else {
					rows[key] = value;
				}
			}
		}

		private T[] Get<T>(string key) {
			lock (rows) {
				Array value;
				return rows.TryGetValue(key, out value) ? (T[])value : null;
			}
		}

		private static string Types(string[] types) {
			return types == null ? null : string.Join(",", types);
		}

		public override void sl() {
			lock (rows) {
				rows.Clear();
			}
		}

		public override void Hi(CatalogInfo[] catalogs) { Put(Key("CATALOGS"), catalogs); }
		public override CatalogInfo[] sD() { return Get<CatalogInfo>(Key("CATALOGS")); }

		public override void xm(string catalog, SchemaInfo[] schemas) { Put(Key("SCHEMAS", catalog), schemas); }
		public override SchemaInfo[] Hj(string catalog) { return Get<SchemaInfo>(Key("SCHEMAS", catalog)); }

		public override void W(string catalog, string schema, string table, string[] types, TableInfo[] tables) {
			Put(Key("TABLES", catalog, schema, table, Types(types)), tables);
		}

		public override TableInfo[] m(string catalog, string schema, string table, string[] types) {
			TableInfo[] found = Get<TableInfo>(Key("TABLES", catalog, schema, table, Types(types)));
			if (found != null || table == null) {
				return found;
			}
			// The whole list (stored without a table name, or also without catalog and schema)
			// answers for one table.
			TableInfo[] all = Get<TableInfo>(Key("TABLES", catalog, schema, null, Types(types))) ?? Get<TableInfo>(Key("TABLES", null, null, null, Types(types)));
			return all == null ? null : Array.FindAll(all, t => string.Equals(t.GetTableName(), table, StringComparison.OrdinalIgnoreCase));
		}

		public override void Vt(string catalog, string schema, string procedure, SpInfo[] procedures) { Put(Key("PROCEDURES", catalog, schema, procedure), procedures); }
		public override SpInfo[] Vz(string catalog, string schema, string procedure) { return Get<SpInfo>(Key("PROCEDURES", catalog, schema, procedure)); }

		public override void VV(string catalog, string schema, string table, ColumnInfo[] columns) {
			Put(Key("COLUMNS", catalog, schema, table), columns);
		}

		public override ColumnInfo[] xt(string catalog, string schema, string table) {
			ColumnInfo[] found = Get<ColumnInfo>(Key("COLUMNS", catalog, schema, table));
			if (found != null || table == null) {
				return found;
			}
			// Every table's columns (stored without a table name) answer for one table; none of
			// them belonging to it is a miss.
			ColumnInfo[] all = Get<ColumnInfo>(Key("COLUMNS", catalog, schema, null)) ?? Get<ColumnInfo>(Key("COLUMNS", null, null, null));
			if (all == null) {
				return null;
			}
			ColumnInfo[] mine = Array.FindAll(all, c => string.Equals(c.GetTableName(), table, StringComparison.OrdinalIgnoreCase));
			return mine.Length == 0 ? null : mine;
		}

		public override void Vx(string catalog, string schema, string procedure, SpParameterInfo[] parameters) { Put(Key("PARAMETERS", catalog, schema, procedure), parameters); }
		public override SpParameterInfo[] xV(string catalog, string schema, string procedure) { return Get<SpParameterInfo>(Key("PARAMETERS", catalog, schema, procedure)); }

		public override void Vp(string catalog, string schema, string table, IndexInfo[] indexes) { Put(Key("INDEXES", catalog, schema, table), indexes); }
		public override IndexInfo[] xx(string catalog, string schema, string table) { return Get<IndexInfo>(Key("INDEXES", catalog, schema, table)); }

		public override void VH(string catalog, string schema, string table, PrimaryKeyInfo[] keys) { Put(Key("PRIMARYKEYS", catalog, schema, table), keys); }
		public override PrimaryKeyInfo[] xp(string catalog, string schema, string table) { return Get<PrimaryKeyInfo>(Key("PRIMARYKEYS", catalog, schema, table)); }

		public override void o(string catalog, string schema, string table, int keyType, ForeignKeyInfo[] keys) { Put(Key("FOREIGNKEYS", catalog, schema, table, keyType.ToString()), keys); }
		public override ForeignKeyInfo[] z(string catalog, string schema, string table, int keyType) { return Get<ForeignKeyInfo>(Key("FOREIGNKEYS", catalog, schema, table, keyType.ToString())); }
	}
}
