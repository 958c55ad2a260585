namespace SharePointConnector
{
	/// <summary>
	/// ConnectionMetadata: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ConnectionMetadata
	{
		public ConnectionMetadata(SharePointConnector.ConnectionInfo arg0)
		{
		}
	}
}
