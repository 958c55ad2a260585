namespace SharePointConnector
{
	/// <summary>
	/// RegionResolver: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class RegionResolver
	{
		public static string F(string arg0)
		{
			throw new System.NotImplementedException("RegionResolver.F");
		}
	}
}
