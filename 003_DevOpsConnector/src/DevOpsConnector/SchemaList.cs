using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Schemas by catalog and name; X gives the index of a catalog/schema pair (ignoring case), or
	/// -1. Filters test CatalogName and SchemaName.
	/// </summary>
	internal class SchemaList : ColumnInfoMap<SchemaInfo> {
		public SchemaList() : base(new SchemaInfo[0]) {
		}

		public SchemaList(SchemaInfo[] schemas) : base(schemas) {
		}

		public SchemaInfo[] O() {
			return x.ToArray();
		}

		public int X(string catalog, string schema) {
			for (int i = 0; i < x.GetCount(); i++) {
				SchemaInfo item = x.ItemAt(i);
				if (string.Equals(item.GetCatalogName(), catalog, StringComparison.OrdinalIgnoreCase)
					&& string.Equals(item.GetSchemaName(), schema, StringComparison.OrdinalIgnoreCase)) return i;
			}
			return -1;
		}

		protected internal override string pz(SchemaInfo a) {
			return a.GetSchemaName();
		}

		protected internal override string xl(SchemaInfo a, string e) {
			return StringUtil.yr("CatalogName", e) ? a.GetCatalogName() : a.GetSchemaName();
		}

		public override int xU(SchemaInfo a, SchemaInfo e) {
			int result = P(a.GetCatalogName(), e.GetCatalogName());
			return result != 0 ? result : P(a.GetSchemaName(), e.GetSchemaName());
		}
	}
}
