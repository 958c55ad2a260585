namespace SharePointConnector
{
	/// <summary>
	/// KeyPairBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class KeyPairBase
	{
	}
}
