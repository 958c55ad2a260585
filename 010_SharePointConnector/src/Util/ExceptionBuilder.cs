namespace SharePointConnector
{
	/// <summary>
	/// ExceptionBuilder: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class ExceptionBuilder
	{
		public static System.Exception s(string arg0, string arg1, string[] arg2)
		{
			throw new System.NotImplementedException("ExceptionBuilder.s");
		}
	}
}
