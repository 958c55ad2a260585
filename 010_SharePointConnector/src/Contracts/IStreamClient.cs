namespace SharePointConnector
{
	/// <summary>
	/// IStreamClient: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IStreamClient
	{
	}
}
