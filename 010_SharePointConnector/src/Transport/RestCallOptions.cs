namespace SharePointConnector
{
	/// <summary>
	/// RestCallOptions: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class RestCallOptions
	{
		public static dynamic CallMode;
	}
}
