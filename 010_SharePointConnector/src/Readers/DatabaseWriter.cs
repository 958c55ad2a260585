namespace SharePointConnector
{
	/// <summary>
	/// DatabaseWriter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class DatabaseWriter : IRowWriter
	{
		public DatabaseWriter(RSSBus.RSBContext arg0)
		{
		}

		public SharePointConnector.StringMap<string, SharePointConnector.ArnPairList<string>> c()
		{
			throw new System.NotImplementedException("DatabaseWriter.c");
		}

		public void c(string arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.c");
		}

		public void dc(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dc");
		}

		public void dd(object arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dd");
		}

		public void dK(string arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dK");
		}

		public void dQ(bool arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dQ");
		}

		public void ds(object arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.ds");
		}

		public void dV(int arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dV");
		}

		public void dX(bool arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dX");
		}

		public void dY(string arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.dY");
		}

		public SharePointConnector.StringList<RSSBus.RSBItem> F()
		{
			throw new System.NotImplementedException("DatabaseWriter.F");
		}

		public void F(bool arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.F");
		}

		public void J(bool arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.J");
		}

		public int k()
		{
			throw new System.NotImplementedException("DatabaseWriter.k");
		}

		public void L()
		{
			throw new System.NotImplementedException("DatabaseWriter.L");
		}

		public static string M;

		public void n(SharePointConnector.StringList<string> arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.n");
		}

		public void O(string arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.O");
		}

		public void s(string arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.s");
		}

		public void w(string arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.w");
		}

		public void X(bool arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.X");
		}

		public void X(SharePointConnector.HeaderMap arg0, string arg1, bool arg2)
		{
			throw new System.NotImplementedException("DatabaseWriter.X");
		}

		public void y(SharePointConnector.HeaderMap arg0, SharePointConnector.StringList<string> arg1, bool arg2)
		{
			throw new System.NotImplementedException("DatabaseWriter.y");
		}

		public void z(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("DatabaseWriter.z");
		}
		public void K(char[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("DatabaseWriter.K");
		}

		public void N()
		{
			throw new System.NotImplementedException("DatabaseWriter.N");
		}
	}
}
