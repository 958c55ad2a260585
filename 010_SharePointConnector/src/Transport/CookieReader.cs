namespace SharePointConnector
{
	/// <summary>
	/// CookieReader: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class CookieReader
	{
		public static string GetCookies(string arg0)
		{
			throw new System.NotImplementedException("CookieReader.GetCookies");
		}
	}
}
