namespace SharePointConnector
{
	/// <summary>
	/// DigestBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class DigestBase
	{
	}
}
