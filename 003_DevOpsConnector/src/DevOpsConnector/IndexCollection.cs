namespace DevOpsConnector {
	/// <summary>
	/// How a column list is gathered: k expands the table argument over every table when it is
	/// empty, b includes hidden tables, R hidden columns, l adds the API call column, o lets the
	/// catalog/schema/table arguments be LIKE patterns.
	/// </summary>
	internal class IndexCollection {
		public bool k;
		public bool b;
		public bool R;
		public bool l;
		public bool o = true;
	}
}
