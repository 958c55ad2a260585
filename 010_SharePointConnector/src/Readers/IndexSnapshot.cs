namespace SharePointConnector
{
	/// <summary>
	/// IndexSnapshot: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class IndexSnapshot
	{
	}
}
