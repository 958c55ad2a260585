namespace SharePointConnector
{
	/// <summary>
	/// HttpClientBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class HttpClientBase
	{
	}
}
