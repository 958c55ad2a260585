namespace SharePointConnector
{
	/// <summary>
	/// UpdateListItems: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class UpdateListItems
	{
	}
}
