using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Foreign keys, by key name.
	/// </summary>
	internal class ForeignKeyMap : ColumnInfoMap<ForeignKeyInfo> {
		public ForeignKeyMap() : base(new ForeignKeyInfo[0]) {
		}

		public ForeignKeyInfo[] R() {
			return x.ToArray();
		}

		protected internal override string pz(ForeignKeyInfo a) {
			return a.GetFkName();
		}

		/// <summary>
		/// Any field other than CatalogName, SchemaName or TableName gives the key's own name.
		/// </summary>
		protected internal override string xl(ForeignKeyInfo a, string e) {
			if (StringUtil.yr("CatalogName", e)) return a.GetFkCatalogName();
			if (StringUtil.yr("SchemaName", e)) return a.GetFkSchemaName();
			if (StringUtil.yr("TableName", e)) return a.GetFkTableName();
			return a.GetFkName();
		}
	}
}
