namespace SharePointConnector
{
	/// <summary>
	/// OAuthErrors: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class OAuthErrors
	{
		public static System.Exception y(string arg0, string arg1)
		{
			throw new System.NotImplementedException("OAuthErrors.y");
		}
	}
}
