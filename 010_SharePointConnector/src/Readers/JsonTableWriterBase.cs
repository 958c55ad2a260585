namespace SharePointConnector
{
	/// <summary>
	/// The base of the table writer: the JSON reader with a fresh start for each row it opens.
	/// </summary>
	internal class JsonTableWriterBase : JsonItemParser
	{
		public JsonTableWriterBase(RSSBus.RSBContext arg0)
			: base(arg0)
		{
		}

		/// <summary>Before a new row opens: its values start afresh.</summary>
		public void m()
		{
			akf.K();
		}

	}
}
