using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The index columns of tables, by index name; filters test CatalogName, SchemaName,
	/// TableName and IndexName.
	/// </summary>
	internal class eA : ColumnInfoMap<IndexInfo> {
		/// <summary>
		/// An empty array, never null, is handed to the base.
		/// </summary>
		public eA() : base(new IndexInfo[0]) {
		}

		/// <summary>
		/// The entry is reported by its index name alone; catalog, schema and table take no part.
		/// </summary>
		protected internal override string pz(IndexInfo a) {
			return a.GetIndexName();
		}

		/// <summary>
		/// e is matched against each field name in turn, and ColumnName is answered besides the
		/// summary's four. Any unmatched name, IndexName included, yields the index name.
		/// </summary>
		protected internal override string xl(IndexInfo a, string e) {
			if (StringUtil.yr("CatalogName", e)) return a.GetCatalogName();
			if (StringUtil.yr("SchemaName", e)) return a.GetSchemaName();
			if (StringUtil.yr("TableName", e)) return a.GetTableName();
			if (StringUtil.yr("ColumnName", e)) return a.GetColumnName();
			return a.GetIndexName();
		}

		/// <summary>
		/// Entries order by table name, then index name, then ordinal; catalog and schema are never
		/// compared. When P reports both names equal and the ordinals are 1 and 2, the result is
		/// negative and ordinal 1 sorts first.
		/// </summary>
		public override int xU(IndexInfo a, IndexInfo e) {
			int result = P(a.GetTableName(), e.GetTableName());
			if (result == 0) result = P(a.GetIndexName(), e.GetIndexName());
			return result != 0 ? result : a.GetOrdinal().CompareTo(e.GetOrdinal());
		}
		internal dynamic G() { throw new NotImplementedException("eA.G"); }
	}
}
