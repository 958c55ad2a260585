namespace SharePointConnector
{
	/// <summary>
	/// FileBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class FileBase
	{
	}
}
