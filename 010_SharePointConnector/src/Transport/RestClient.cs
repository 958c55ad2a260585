namespace SharePointConnector
{
	/// <summary>
	/// RestClient: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class RestClient
	{
		public RestClient(RSSBus.RSBContext arg0, SharePointConnector.CallbackCollector arg1)
		{
		}

		public string[] EncodeArguments(string[] arg0)
		{
			throw new System.NotImplementedException("RestClient.EncodeArguments");
		}

		public string[] F(string[] arg0)
		{
			throw new System.NotImplementedException("RestClient.F");
		}

		public void g()
		{
			throw new System.NotImplementedException("RestClient.g");
		}

		public string GetWebUrl()
		{
			throw new System.NotImplementedException("RestClient.GetWebUrl");
		}

		public void Initialize()
		{
			throw new System.NotImplementedException("RestClient.Initialize");
		}

		public string k()
		{
			throw new System.NotImplementedException("RestClient.k");
		}

		public void n(RSSBus.RSBContext arg0, string arg1, string arg2, object arg3)
		{
			throw new System.NotImplementedException("RestClient.n");
		}

		public void Send(RSSBus.RSBContext arg0, string arg1, string arg2, object arg3)
		{
			throw new System.NotImplementedException("RestClient.Send");
		}
	}
}
