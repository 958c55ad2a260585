using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The primary-key columns of a table, by column name; filtered on CatalogName, SchemaName and
	/// TableName.
	/// </summary>
	internal class PrimaryKeyMap : ColumnInfoMap<PrimaryKeyInfo> {
		public PrimaryKeyMap() : base(new PrimaryKeyInfo[0]) {
		}

		// The keys as an array (ColumnInfoMap.y counts them).
		public new PrimaryKeyInfo[] y() {
			return X().ToArray();
		}

		protected internal override string pz(PrimaryKeyInfo a) {
			return a.GetColumnName();
		}

		protected internal override string xl(PrimaryKeyInfo a, string e) {
			if (StringUtil.yr("CatalogName", e)) return a.GetCatalogName();
			if (StringUtil.yr("SchemaName", e)) return a.GetSchemaName();
			if (StringUtil.yr("TableName", e)) return a.GetTableName();
			if (StringUtil.yr("KeyName", e)) return a.GetKeyName();
			return a.GetColumnName();
		}

		public override int xU(PrimaryKeyInfo a, PrimaryKeyInfo e) {
			return a.GetKeySeq().CompareTo(e.GetKeySeq());
		}
	}
}
