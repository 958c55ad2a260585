namespace SharePointConnector
{
	/// <summary>
	/// dds: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class dds
	{
	}
}
