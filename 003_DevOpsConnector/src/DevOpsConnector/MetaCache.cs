using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// All the catalog getters here return null and all the setters do nothing. The only state is
	/// the per-key lock map below.
	/// </summary>
	internal class MetaCache : OW {
		public virtual EvdeFen.Sql.SpParameterInfo[] xV(string catalog, string schema, string procedure) {
			return default(EvdeFen.Sql.SpParameterInfo[]);
		}

		public virtual EvdeFen.Sql.IndexInfo[] xx(string catalog, string schema, string table) {
			return default(EvdeFen.Sql.IndexInfo[]);
		}

		public virtual EvdeFen.Sql.PrimaryKeyInfo[] xp(string catalog, string schema, string table) {
			return default(EvdeFen.Sql.PrimaryKeyInfo[]);
		}

		public virtual EvdeFen.Sql.ForeignKeyInfo[] z(string catalog, string schema, string table, int keyType) {
			return default(EvdeFen.Sql.ForeignKeyInfo[]);
		}

		public virtual void Hi(EvdeFen.Sql.CatalogInfo[] catalogs) {
		}

		public virtual void xm(string catalog, EvdeFen.Sql.SchemaInfo[] schemas) {
		}

		public virtual void W(string catalog, string schema, string table, string[] types, EvdeFen.Sql.TableInfo[] tables) {
		}

		public virtual void Vt(string catalog, string schema, string procedure, EvdeFen.Sql.SpInfo[] procedures) {
		}

		public virtual void VV(string catalog, string schema, string table, EvdeFen.Sql.ColumnInfo[] columns) {
		}

		public virtual void Vx(string catalog, string schema, string procedure, EvdeFen.Sql.SpParameterInfo[] parameters) {
		}

		public virtual void Vp(string catalog, string schema, string table, EvdeFen.Sql.IndexInfo[] indexes) {
		}

		public virtual void VH(string catalog, string schema, string table, EvdeFen.Sql.PrimaryKeyInfo[] keys) {
		}

		public virtual void o(string catalog, string schema, string table, int keyType, EvdeFen.Sql.ForeignKeyInfo[] keys) {
		}

		public virtual void HB(EvdeFen.Sql.TableInfo table) {
		}

		public virtual void xz(EvdeFen.Sql.SqlTable table, EvdeFen.Sql.ColumnInfo[] columns) {
		}

		/// <summary>The lock object of one metadata key (kind, catalog, schema, table).</summary>
		public virtual Object Vs(string catalog, string schema, string table, string name) {
			// Null parts count as empty. So ("cat", null, "orders", "columns") and ("cat", "",
			// "orders", "columns") both give the key "cat||orders|columns" and share one lock.
			string key = (catalog ?? "") + "|" + (schema ?? "") + "|" + (table ?? "") + "|" + (name ?? "");
			// The Dictionary is not thread-safe, so the lookup and the insert run under one lock.
			// Without it, two callers could each create a gate for the same key and not exclude
			// each other.
			lock (locks) {
				object gate;
				if (!locks.TryGetValue(key, out gate)) {
					gate = new object();
					locks[key] = gate;
				}
				// A key keeps the same object from then on. Entries are never removed, so the map
				// grows by one for each distinct key.
				return gate;
			}
		}
		/// <summary>
		/// One gate object per metadata key, kept for the cache's lifetime.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<string, object> locks = new System.Collections.Generic.Dictionary<string, object>();

		/// <summary>The refresh marker of one metadata key: its lock object.</summary>
		public virtual Object Vg(string catalog, string schema, string table, string name) {
			// Hands out the very gate Vs gives, so a refresh and a load of the same key exclude
			// each other.
			return Vs(catalog, schema, table, name);
		}

		public virtual long sj() {
			return default(long);
		}

		public virtual void sN() {
		}

		public virtual void sl() {
		}

		public virtual void Y(string catalog, string schema, string table, string first, string second) {
		}

		public virtual void sU() {
		}

		public virtual EvdeFen.Sql.CatalogInfo[] sD() {
			return default(EvdeFen.Sql.CatalogInfo[]);
		}

		public virtual EvdeFen.Sql.SchemaInfo[] Hj(string catalog) {
			return default(EvdeFen.Sql.SchemaInfo[]);
		}

		public virtual EvdeFen.Sql.TableInfo[] m(string catalog, string schema, string table, string[] types) {
			return default(EvdeFen.Sql.TableInfo[]);
		}

		public virtual EvdeFen.Sql.SpInfo[] Vz(string catalog, string schema, string procedure) {
			return default(EvdeFen.Sql.SpInfo[]);
		}

		public virtual EvdeFen.Sql.ColumnInfo[] xt(string catalog, string schema, string table) {
			return default(EvdeFen.Sql.ColumnInfo[]);
		}
		internal MetaCache(params object[] args) { }
	}
}
