namespace SharePointConnector
{
	/// <summary>
	/// JobListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JobListener
	{
	}
}
