namespace SharePointConnector
{
	/// <summary>
	/// IJsonOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IJsonOperation
	{
	}
}
