namespace SharePointConnector
{
	/// <summary>
	/// CertificateStoreBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class CertificateStoreBase
	{
	}
}
