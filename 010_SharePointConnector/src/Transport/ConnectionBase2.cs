namespace SharePointConnector
{
	/// <summary>
	/// ConnectionBase2: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ConnectionBase2
	{
	}
}
