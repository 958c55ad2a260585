namespace SharePointConnector
{
	/// <summary>
	/// OAuthClient: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class OAuthClient
	{
		public string GetLastResponse()
		{
			throw new System.NotImplementedException("OAuthClient.GetLastResponse");
		}

		public void hB(string arg0)
		{
			throw new System.NotImplementedException("OAuthClient.hB");
		}

		public string mX()
		{
			throw new System.NotImplementedException("OAuthClient.mX");
		}

		public void SetMode(string arg0)
		{
			throw new System.NotImplementedException("OAuthClient.SetMode");
		}

		public void SetParameters(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("OAuthClient.SetParameters");
		}

		public void SetRefreshToken(string arg0)
		{
			throw new System.NotImplementedException("OAuthClient.SetRefreshToken");
		}

		public void SetTokenUrl(string arg0)
		{
			throw new System.NotImplementedException("OAuthClient.SetTokenUrl");
		}

		public static SharePointConnector.OAuthClient vv(RSSBus.RSBContext arg0)
		{
			throw new System.NotImplementedException("OAuthClient.vv");
		}

		public string XL()
		{
			throw new System.NotImplementedException("OAuthClient.XL");
		}

		public object Xw()
		{
			throw new System.NotImplementedException("OAuthClient.Xw");
		}
	}
}
