namespace SharePointConnector
{
	/// <summary>
	/// A row a batch call hands back (ItemWrapper.c()).
	/// </summary>
	internal class ResultItem : RSSBus.RSBItem
	{
		public int h(string arg0)
		{
			throw new System.NotImplementedException("ResultItem.h");
		}

		public string O(string arg0)
		{
			throw new System.NotImplementedException("ResultItem.O");
		}
	}
}
