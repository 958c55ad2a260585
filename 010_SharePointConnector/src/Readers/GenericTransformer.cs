namespace SharePointConnector
{
	/// <summary>
	/// GenericTransformer: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class GenericTransformer
	{
		public GenericTransformer()
		{
		}

		public GenericTransformer(RSSBus.RSBContext arg0)
		{
		}

		public void k(SharePointConnector.IJsonOperation arg0)
		{
			throw new System.NotImplementedException("GenericTransformer.k");
		}

		public void n(string arg0)
		{
			throw new System.NotImplementedException("GenericTransformer.n");
		}

		public void p()
		{
			throw new System.NotImplementedException("GenericTransformer.p");
		}

		public void v(char[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("GenericTransformer.v");
		}

		public void xE(SharePointConnector.StringList<string> arg0)
		{
			throw new System.NotImplementedException("GenericTransformer.xE");
		}

		public void xS(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("GenericTransformer.xS");
		}
	}
}
