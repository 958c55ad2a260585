namespace SharePointConnector
{
	/// <summary>
	/// StreamBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class StreamBase
	{
	}
}
