namespace SharePointConnector
{
	/// <summary>
	/// ConfigHelper: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class ConfigHelper
	{
		public static string GetWorkingDirectory()
		{
			throw new System.NotImplementedException("ConfigHelper.GetWorkingDirectory");
		}

		public static void Log(SharePointConnector.LogCategory arg0, string arg1)
		{
			throw new System.NotImplementedException("ConfigHelper.Log");
		}
	}
}
