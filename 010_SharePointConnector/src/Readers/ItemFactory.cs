namespace SharePointConnector
{
	/// <summary>
	/// ItemFactory: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class ItemFactory
	{
		public static RSSBus.RSBItem q()
		{
			throw new System.NotImplementedException("ItemFactory.q");
		}

		public static RSSBus.RSBItem V(RSSBus.RSBItem arg0)
		{
			throw new System.NotImplementedException("ItemFactory.V");
		}
	}
}
