namespace SharePointConnector
{
	/// <summary>
	/// SelectQueryBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class SelectQueryBase
	{
	}
}
