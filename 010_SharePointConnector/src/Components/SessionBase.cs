namespace SharePointConnector
{
	/// <summary>
	/// SessionBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class SessionBase
	{
	}
}
