namespace SharePointConnector
{
	/// <summary>
	/// A file name of the SharePoint SOAP client: V sets it, b gives it, q its length.
	/// </summary>
	internal class SoapFileName
	{
		private string value = "";

		public string b()
		{
			return value;
		}

		public int q()
		{
			return value.Length;
		}

		public void V(string arg0)
		{
			value = arg0 ?? "";
		}
	}
}
