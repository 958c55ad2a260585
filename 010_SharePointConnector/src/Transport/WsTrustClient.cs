namespace SharePointConnector
{
	/// <summary>
	/// WsTrustClient: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class WsTrustClient
	{
		public static bool h(RSSBus.RSBItem arg0, RSSBus.RSBItem arg1, EvdeFen.Sql.IDataConnection arg2)
		{
			throw new System.NotImplementedException("WsTrustClient.h");
		}

		public static string n(RSSBus.RSBItem arg0, RSSBus.RSBItem arg1, EvdeFen.Sql.IDataConnection arg2)
		{
			throw new System.NotImplementedException("WsTrustClient.n");
		}
	}
}
