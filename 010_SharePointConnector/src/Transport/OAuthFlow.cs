namespace SharePointConnector
{
	/// <summary>
	/// OAuthFlow: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class OAuthFlow
	{
		public static void Execute(SharePointConnector.OAuthClient arg0, RSSBus.RSBContext arg1, bool arg2, int arg3)
		{
			throw new System.NotImplementedException("OAuthFlow.Execute");
		}

		public static void q(SharePointConnector.OAuthClient arg0, RSSBus.RSBContext arg1, bool arg2, int arg3)
		{
			throw new System.NotImplementedException("OAuthFlow.q");
		}
	}
}
