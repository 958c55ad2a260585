namespace SharePointConnector
{
	/// <summary>
	/// AuthHelper: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class AuthHelper
	{
		public static SharePointConnector.OAuthClient CreateClient(RSSBus.RSBContext arg0)
		{
			throw new System.NotImplementedException("AuthHelper.CreateClient");
		}

		public static string GetHostName(string arg0)
		{
			throw new System.NotImplementedException("AuthHelper.GetHostName");
		}

		public static string GetRealm(RSSBus.RSBContext arg0, string arg1)
		{
			throw new System.NotImplementedException("AuthHelper.GetRealm");
		}

		/// <summary>
		/// A static field, shared by all callers in the process, so one caller's write is seen by
		/// every other.
		/// </summary>
		public static string ResourcePrincipal;

		public static void SaveTokens(RSSBus.RSBContext arg0, SharePointConnector.OAuthClient arg1)
		{
			throw new System.NotImplementedException("AuthHelper.SaveTokens");
		}

		/// <summary>
		/// As with ResourcePrincipal, a single process-wide value.
		/// </summary>
		public static string TokenUrlFormat;
	}
}
