namespace SharePointConnector
{
	/// <summary>
	/// IConnectionSession: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IConnectionSession
	{
	}
}
