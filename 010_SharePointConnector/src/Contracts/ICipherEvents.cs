namespace SharePointConnector
{
	/// <summary>
	/// ICipherEvents: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface ICipherEvents
	{
	}
}
