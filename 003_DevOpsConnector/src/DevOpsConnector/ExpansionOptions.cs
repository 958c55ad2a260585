namespace DevOpsConnector {
	/// <summary>
	/// How a table or view list is gathered: a includes hidden tables, R expands catalogs and
	/// schemas, n sorts the result, e lets the catalog/schema/table arguments be LIKE patterns, G
	/// applies the BrowsableSchemas setting.
	/// </summary>
	internal class ExpansionOptions {
		public bool a;
		public bool R;
		public bool n;
		public bool e = true;
		public bool G = true;
	}
}
