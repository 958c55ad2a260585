namespace SharePointConnector
{
	/// <summary>
	/// CertificateData: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class CertificateData
	{
		public CertificateData(object arg0)
		{
		}

		public CertificateData(int arg0, object arg1, string arg2, string arg3)
		{
		}
		public CertificateData()
		{
		}
	}
}
