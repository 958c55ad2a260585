namespace SharePointConnector
{
	/// <summary>
	/// IReceiver: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IReceiver
	{
	}
}
