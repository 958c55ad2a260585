namespace SharePointConnector
{
	/// <summary>
	/// IRowSource: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IRowSource
	{
	}
}
