namespace SharePointConnector
{
	/// <summary>
	/// ProviderMetadataBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ProviderMetadataBase
	{
	}
}
