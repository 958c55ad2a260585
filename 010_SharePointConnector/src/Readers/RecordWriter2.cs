namespace SharePointConnector
{
	/// <summary>
	/// RecordWriter2: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class RecordWriter2
	{
		public RecordWriter2(RSSBus.RSBContext arg0)
		{
		}

		public void k(SharePointConnector.IJsonOperation arg0)
		{
			throw new System.NotImplementedException("RecordWriter2.k");
		}

		public void l(string arg0)
		{
			throw new System.NotImplementedException("RecordWriter2.l");
		}

		public void n(string arg0)
		{
			throw new System.NotImplementedException("RecordWriter2.n");
		}

		public void p()
		{
			throw new System.NotImplementedException("RecordWriter2.p");
		}

		public void X(string arg0)
		{
			throw new System.NotImplementedException("RecordWriter2.X");
		}

		public void xE(SharePointConnector.StringList<string> arg0)
		{
			throw new System.NotImplementedException("RecordWriter2.xE");
		}

		public void xK(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("RecordWriter2.xK");
		}

		public void xS(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("RecordWriter2.xS");
		}
	}
}
