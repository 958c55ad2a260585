namespace SharePointConnector
{
	/// <summary>
	/// ProtocolBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ProtocolBase
	{
	}
}
