namespace SharePointConnector
{
	/// <summary>
	/// Makes the part's error for a code and a message with {0}, {1}... filled from the values (the
	/// caller throws it).
	/// </summary>
	internal static class ExceptionBuilder
	{
		public static System.Exception s(string arg0, string arg1, string[] arg2)
		{
			return new RSSBus.RSBException(arg0, arg1, (object[])arg2);
		}
	}
}
