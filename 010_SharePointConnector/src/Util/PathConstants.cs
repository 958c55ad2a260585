namespace SharePointConnector
{
	/// <summary>
	/// PathConstants: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class PathConstants
	{
		public static string e(string arg0, bool arg1)
		{
			throw new System.NotImplementedException("PathConstants.e");
		}

		public static string f;
	}
}
