namespace SharePointConnector
{
	/// <summary>
	/// ThreadContext: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ThreadContext
	{
	}
}
