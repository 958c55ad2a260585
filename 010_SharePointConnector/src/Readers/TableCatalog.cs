namespace SharePointConnector
{
	/// <summary>
	/// TableCatalog: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class TableCatalog
	{
		public TableCatalog(object arg0)
		{
		}

		public bool D(string arg0)
		{
			throw new System.NotImplementedException("TableCatalog.D");
		}

		public string dp(string arg0, string arg1)
		{
			throw new System.NotImplementedException("TableCatalog.dp");
		}
	}
}
