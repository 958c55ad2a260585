namespace SharePointConnector
{
	/// <summary>
	/// MetaInfoReader: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class MetaInfoReader
	{
		public System.Exception GetError()
		{
			throw new System.NotImplementedException("MetaInfoReader.GetError");
		}

		public RSSBus.RSBItem GetItem()
		{
			throw new System.NotImplementedException("MetaInfoReader.GetItem");
		}

		public void Start(string arg0)
		{
			throw new System.NotImplementedException("MetaInfoReader.Start");
		}
	}
}
