namespace SharePointConnector
{
	/// <summary>
	/// ColumnReader: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class ColumnReader
	{
		public static RSSBus.RSBItem[] J(object arg0, string arg1, string arg2, string arg3, bool arg4, bool arg5)
		{
			throw new System.NotImplementedException("ColumnReader.J");
		}
	}
}
