namespace SharePointConnector
{
	/// <summary>
	/// ListService: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ListService
	{
		public void jh(string arg0)
		{
			throw new System.NotImplementedException("ListService.jh");
		}

		public RSSBus.RSBItem[] P(string arg0)
		{
			throw new System.NotImplementedException("ListService.P");
		}

		public void s(EvdeFen.Sql.ColumnInfo[] arg0)
		{
			throw new System.NotImplementedException("ListService.s");
		}

		public void U(string arg0, RSSBus.RSBItem arg1)
		{
			throw new System.NotImplementedException("ListService.U");
		}
	}
}
