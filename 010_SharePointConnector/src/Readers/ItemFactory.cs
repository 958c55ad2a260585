namespace SharePointConnector
{
	/// <summary>
	/// Makes items: q a new empty one, V a copy of an item's attributes (the settings a request
	/// keeps for itself).
	/// </summary>
	internal static class ItemFactory
	{
		public static RSSBus.RSBItem q()
		{
			return new RSSBus.RSBItem();
		}

		public static RSSBus.RSBItem V(RSSBus.RSBItem arg0)
		{
			RSSBus.RSBItem copy = new RSSBus.RSBItem();
			copy.CopyFrom(arg0);
			return copy;
		}
	}
}
