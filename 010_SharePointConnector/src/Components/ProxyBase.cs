namespace SharePointConnector
{
	/// <summary>
	/// ProxyBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ProxyBase
	{
	}
}
