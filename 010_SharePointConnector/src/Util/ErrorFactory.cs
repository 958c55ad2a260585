namespace SharePointConnector
{
	/// <summary>
	/// Makes the part's error for a code and message (the caller throws it).
	/// </summary>
	internal static class ErrorFactory
	{
		public static System.Exception O(string arg0, string arg1)
		{
			return new RSSBus.RSBException(arg0, arg1);
		}
	}
}
