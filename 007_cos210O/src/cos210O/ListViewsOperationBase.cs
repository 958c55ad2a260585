using System;

namespace cos210O {
	/// <summary>
	/// Base of the listing of the service's entity sets as views: each entity set the service
	/// document names comes back through eF, gV turns it into the row (schema, catalog, name,
	/// entity set, address, kind, description, type) and the row is pushed as TableName,
	/// TableType, Description and the other: values.
	/// </summary>
	internal class ListViewsOperationBase : TableOperationBase {
		/// <summary>The service root, ending in "/".</summary>
		public string J;
		/// <summary>The description of the listed views.</summary>
		public string g;

		/// <summary>Fills the row of one entity set.</summary>
		protected internal virtual void gV(ListingRow row, OperationItem item, string tableName, string entitySetName) {
		}

		/// <summary>The name a listed table is shown under.</summary>
		public string HM(string name) {
			return name;
		}

		public override void eF(OperationItem item) {
			string name = item.Fj("name");
			ListingRow row = new ListingRow();
			gV(row, item, name, name);
			item.dg();
			I.Pw("TableName", row[2]);
			I.Pw("other:TableRealName", row[3]);
			I.Pw("other:TableHref", row[4]);
			I.Pw("other:TableKind", row[5]);
			I.Pw("Description", row[6]);
			I.Pw("TableType", row[7]);
			I.FO();
		}
	}
}
