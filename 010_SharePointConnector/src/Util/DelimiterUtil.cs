namespace SharePointConnector
{
	/// <summary>
	/// DelimiterUtil: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class DelimiterUtil
	{
		public static string t(string arg0, char arg1)
		{
			throw new System.NotImplementedException("DelimiterUtil.t");
		}
	}
}
