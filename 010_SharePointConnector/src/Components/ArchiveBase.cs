namespace SharePointConnector
{
	/// <summary>
	/// ArchiveBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ArchiveBase
	{
	}
}
