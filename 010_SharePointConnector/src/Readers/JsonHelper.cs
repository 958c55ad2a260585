namespace SharePointConnector
{
	/// <summary>
	/// JsonHelper: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class JsonHelper
	{
		public static string F(object arg0, string arg1, object arg2)
		{
			throw new System.NotImplementedException("JsonHelper.F");
		}

		public static string L(string arg0, string arg1, object arg2, bool arg3)
		{
			throw new System.NotImplementedException("JsonHelper.L");
		}

		public static object q(object arg0, int arg1)
		{
			throw new System.NotImplementedException("JsonHelper.q");
		}
	}
}
