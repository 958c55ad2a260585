namespace SharePointConnector
{
	/// <summary>
	/// IFieldSink: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IFieldSink
	{
	}
}
