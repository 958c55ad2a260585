namespace SharePointConnector
{
	/// <summary>
	/// StreamSettings: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class StreamSettings
	{
	}
}
