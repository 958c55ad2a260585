namespace SharePointConnector
{
	/// <summary>
	/// The bytes of a file the SharePoint SOAP client sends: y the data, e its length.
	/// </summary>
	internal class SoapFileContent
	{
		internal byte[] data = new byte[0];

		public object e()
		{
			return data.Length;
		}

		public object y()
		{
			return data;
		}
	}
}
