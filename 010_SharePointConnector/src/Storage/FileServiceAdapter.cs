namespace SharePointConnector
{
	/// <summary>
	/// FileServiceAdapter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class FileServiceAdapter : FileService
	{
	}
}
