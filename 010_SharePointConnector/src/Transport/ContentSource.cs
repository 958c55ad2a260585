namespace SharePointConnector
{
	/// <summary>
	/// ContentSource: compile-level declaration; members are added from its callers. It takes the
	/// FTP client's events too (dOd).
	/// </summary>
	internal class ContentSource : dOd
	{
	}
}
