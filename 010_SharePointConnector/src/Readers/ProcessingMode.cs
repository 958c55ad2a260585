namespace SharePointConnector
{
	/// <summary>
	/// ProcessingMode: compile-level declaration; members are added from its callers.
	/// </summary>
	internal enum ProcessingMode
	{
		eW
	}
}
