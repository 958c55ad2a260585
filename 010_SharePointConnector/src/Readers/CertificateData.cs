namespace SharePointConnector
{
	/// <summary>
	/// A certificate as a setting names it: by a file name or its bytes (a server certificate to
	/// accept), or by store type, store, password and subject (a client certificate).
	/// </summary>
	internal class CertificateData
	{
		public string Name;

		public byte[] Bytes;

		public int StoreType;

		public string Store;

		public string Password;

		public string Subject;

		public CertificateData(object arg0)
		{
			Name = arg0 as string;
			Bytes = arg0 as byte[];
		}

		public CertificateData(int arg0, object arg1, string arg2, string arg3)
		{
			StoreType = arg0;
			Store = arg1 as string;
			Bytes = arg1 as byte[];
			Password = arg2;
			Subject = arg3;
		}
		public CertificateData()
		{
		}
	}
}
