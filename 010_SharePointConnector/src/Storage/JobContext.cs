namespace SharePointConnector
{
	/// <summary>
	/// JobContext: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JobContext
	{
	}
}
