namespace SharePointConnector
{
	/// <summary>
	/// KeyStoreBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class KeyStoreBase
	{
	}
}
