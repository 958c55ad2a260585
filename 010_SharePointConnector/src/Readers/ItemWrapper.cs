namespace SharePointConnector
{
	/// <summary>
	/// ItemWrapper: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ItemWrapper : RSSBus.RSBItem
	{
		public SharePointConnector.ResultItem c()
		{
			throw new System.NotImplementedException("ItemWrapper.c");
		}
	}
}
