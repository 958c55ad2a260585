namespace SharePointConnector
{
	/// <summary>
	/// TableRestriction: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class TableRestriction
	{
		public string ColumnName;

		public string Filter;

		public string LookupColumn;

		public string LookupTable;

		public string PropertyName;

		public SharePointConnector.RestrictionType Type;

		public string[] Values;
	}
}
