namespace SharePointConnector
{
	/// <summary>
	/// CipherBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class CipherBase
	{
	}
}
