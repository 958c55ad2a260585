namespace SharePointConnector
{
	/// <summary>
	/// DocumentParserBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class DocumentParserBase
	{
		public void A(string arg0, string arg1, string arg2, bool arg3)
		{
			throw new System.NotImplementedException("DocumentParserBase.A");
		}

		public void W(string arg0, string arg1, string arg2, bool arg3)
		{
			throw new System.NotImplementedException("DocumentParserBase.W");
		}

		public void xA(string arg0, string arg1)
		{
			throw new System.NotImplementedException("DocumentParserBase.xA");
		}

		public void xd(string arg0, string arg1)
		{
			throw new System.NotImplementedException("DocumentParserBase.xd");
		}

		public void xf(string arg0)
		{
			throw new System.NotImplementedException("DocumentParserBase.xf");
		}

		public void xG(string arg0)
		{
			throw new System.NotImplementedException("DocumentParserBase.xG");
		}

		public void xH(int arg0, string arg1)
		{
			throw new System.NotImplementedException("DocumentParserBase.xH");
		}

		public void xm(string arg0)
		{
			throw new System.NotImplementedException("DocumentParserBase.xm");
		}

		public void xN(string arg0)
		{
			throw new System.NotImplementedException("DocumentParserBase.xN");
		}

		public void xp(string arg0)
		{
			throw new System.NotImplementedException("DocumentParserBase.xp");
		}

		public void xx(string arg0, string[] arg1)
		{
			throw new System.NotImplementedException("DocumentParserBase.xx");
		}

		public void xY(string arg0)
		{
			throw new System.NotImplementedException("DocumentParserBase.xY");
		}
	}
}
