namespace SharePointConnector
{
	/// <summary>
	/// ArchiveWriterBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ArchiveWriterBase
	{
	}
}
