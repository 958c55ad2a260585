namespace SharePointConnector
{
	/// <summary>
	/// ListRequestBuilder: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ListRequestBuilder
	{
		public void D(string arg0)
		{
			throw new System.NotImplementedException("ListRequestBuilder.D");
		}

		public void l(string arg0)
		{
			throw new System.NotImplementedException("ListRequestBuilder.l");
		}

		public void r(RSSBus.RSBContext arg0, object arg1)
		{
			throw new System.NotImplementedException("ListRequestBuilder.r");
		}

		public string s()
		{
			throw new System.NotImplementedException("ListRequestBuilder.s");
		}

		public void y(string[] arg0, string[] arg1)
		{
			throw new System.NotImplementedException("ListRequestBuilder.y");
		}
	}
}
