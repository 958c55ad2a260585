namespace SharePointConnector
{
	/// <summary>
	/// EmptyValueMarker: compile-level declaration; members are added from its callers.
	/// </summary>
	internal enum EmptyValueMarker
	{
		T
	}
}
