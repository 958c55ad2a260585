namespace SharePointConnector
{
	/// <summary>
	/// LogCategory: compile-level declaration; members are added from its callers.
	/// </summary>
	internal enum LogCategory
	{
		Schema
	}
}
