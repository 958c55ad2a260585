namespace SharePointConnector
{
	/// <summary>
	/// EncodingHelper: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class EncodingHelper
	{
		public static string D(object arg0, object arg1)
		{
			throw new System.NotImplementedException("EncodingHelper.D");
		}

		public static object M(string arg0, object arg1)
		{
			throw new System.NotImplementedException("EncodingHelper.M");
		}
	}
}
