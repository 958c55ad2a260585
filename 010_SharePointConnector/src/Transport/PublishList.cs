namespace SharePointConnector
{
	/// <summary>
	/// PublishList: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class PublishList
	{
	}
}
