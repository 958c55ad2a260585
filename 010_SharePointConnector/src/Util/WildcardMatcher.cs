namespace SharePointConnector
{
	/// <summary>
	/// WildcardMatcher: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class WildcardMatcher
	{
		public static bool IsMatch(string arg0, string arg1)
		{
			throw new System.NotImplementedException("WildcardMatcher.IsMatch");
		}
	}
}
