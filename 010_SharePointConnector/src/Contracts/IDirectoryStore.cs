namespace SharePointConnector
{
	/// <summary>
	/// IDirectoryStore: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IDirectoryStore
	{
	}
}
