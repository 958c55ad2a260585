namespace SharePointConnector
{
	/// <summary>
	/// ErrorFactory: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class ErrorFactory
	{
		public static System.Exception O(string arg0, string arg1)
		{
			throw new System.NotImplementedException("ErrorFactory.O");
		}
	}
}
