namespace SharePointConnector
{
	/// <summary>
	/// IJsonTokenReader: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IJsonTokenReader
	{
	}
}
