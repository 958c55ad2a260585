namespace SharePointConnector
{
	/// <summary>
	/// ItemListBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ItemListBase
	{
	}
}
