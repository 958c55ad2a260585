namespace SharePointConnector
{
	/// <summary>
	/// KeyDerivationBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class KeyDerivationBase
	{
	}
}
