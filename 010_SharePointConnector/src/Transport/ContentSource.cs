namespace SharePointConnector
{
	/// <summary>
	/// ContentSource: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ContentSource
	{
	}
}
