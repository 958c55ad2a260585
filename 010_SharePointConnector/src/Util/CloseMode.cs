namespace SharePointConnector
{
	/// <summary>
	/// CloseMode: compile-level declaration; members are added from its callers.
	/// </summary>
	internal enum CloseMode
	{
		Normal
	}
}
