namespace SharePointConnector
{
	/// <summary>
	/// JsonSettings2: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JsonSettings2
	{
	}
}
