namespace SharePointConnector
{
	/// <summary>
	/// JsonWriterBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JsonWriterBase : IParserContext
	{
		public JsonWriterBase(RSSBus.RSBContext arg0)
			: base(arg0)
		{
		}

		/// <summary>The saved indexes of the rows read so far.</summary>
		public new IndexSnapshot v()
		{
			throw new System.NotImplementedException("JsonWriterBase.v");
		}

		public void e(char[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("JsonWriterBase.e");
		}

		public void s()
		{
			throw new System.NotImplementedException("JsonWriterBase.s");
		}

		public void WW(string arg0)
		{
			throw new System.NotImplementedException("JsonWriterBase.WW");
		}

		public void xC(SharePointConnector.StringList<string> arg0)
		{
			throw new System.NotImplementedException("JsonWriterBase.xC");
		}

		public void xQ(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("JsonWriterBase.xQ");
		}

		public void r(string arg0)
		{
			throw new System.NotImplementedException("JsonWriterBase.r");
		}
		public void e(bool arg0)
		{
			throw new System.NotImplementedException("JsonWriterBase.e");
		}
	}
}
