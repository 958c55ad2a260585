namespace SharePointConnector
{
	/// <summary>
	/// BinaryBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class BinaryBase
	{
	}
}
