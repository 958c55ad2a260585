namespace SharePointConnector
{
	/// <summary>
	/// XmlResponse: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class XmlResponse
	{
		public XmlResponse(RSSBus.RSBContext arg0, string arg1)
		{
		}

		public void b(string arg0)
		{
			throw new System.NotImplementedException("XmlResponse.b");
		}

		public SharePointConnector.ItemList O(string arg0)
		{
			throw new System.NotImplementedException("XmlResponse.O");
		}

		public object t(string arg0)
		{
			throw new System.NotImplementedException("XmlResponse.t");
		}
	}
}
