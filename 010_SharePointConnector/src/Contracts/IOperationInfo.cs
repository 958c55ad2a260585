namespace SharePointConnector
{
	/// <summary>
	/// IOperationInfo: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IOperationInfo
	{
	}
}
