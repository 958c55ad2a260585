namespace SharePointConnector
{
	/// <summary>
	/// ConnectorBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ConnectorBase
	{
	}
}
