namespace SharePointConnector
{
	/// <summary>
	/// ConnectionRegistry: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class ConnectionRegistry
	{
		public static void U(RSSBus.RSBContext arg0, SharePointConnector.StorageConnection arg1)
		{
			throw new System.NotImplementedException("ConnectionRegistry.U");
		}
	}
}
