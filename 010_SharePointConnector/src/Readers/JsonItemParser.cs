namespace SharePointConnector
{
	/// <summary>
	/// JsonItemParser: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JsonItemParser : ConverterCore, IRowWriter
	{
		public static int DelimitedCollection;

		public dynamic K;

		public static int PushEachEntry;

		public dynamic Q;

		public int T;

		public bool V;

		public dynamic X;

		public bool ajv;

		public StringList<string> ajw;

		public object ajz;

		public dynamic akf;

		public string akg;

		public dynamic akj;

		public bool akk;

		public RSSBus.RSBContext akt;

		public bool aku;

		public bool akv;

		public dynamic ald;

		public dynamic x;

		public dynamic y;

		public virtual void Begin(StringList<string> list) { }

		public virtual void OnText(string text) { }

		public virtual void ProcessToken(string token) { }

		public virtual void OnEndToken(string token) { }

		protected internal virtual void EmitLeaf(string value) { }

		protected internal virtual void EmitValue(string value) { }

		protected internal virtual void EmitPair(string name, string value) { }

		public virtual void HandleCommand(string text) { }
		public JsonItemParser(RSSBus.RSBContext arg0)
		{
			akt = arg0;
		}

		public void a(object arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.a");
		}

		public void b(object arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.b");
		}

		public void D(string arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.D");
		}

		void IRowWriter.K(char[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("JsonItemParser.e");
		}

		public dynamic f()
		{
			throw new System.NotImplementedException("JsonItemParser.f");
		}

		public void F()
		{
			throw new System.NotImplementedException("JsonItemParser.F");
		}

		public void F(string arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.F");
		}

		public void g(bool arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.g");
		}

		public void h(string arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.h");
		}

		public void J(int arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.J");
		}

		public void k(string arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.k");
		}

		public void M(string arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.M");
		}

		public void n(bool arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.n");
		}

		public void O(int arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.O");
		}

		public void P(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.P");
		}

		public void q(object arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.q");
		}

		public void s()
		{
			throw new System.NotImplementedException("JsonItemParser.s");
		}

		public void s(int arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.s");
		}

		public void t(char arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.t");
		}

		public void U(string arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.U");
		}

		public string v()
		{
			throw new System.NotImplementedException("JsonItemParser.v");
		}

		public void w(string arg0, string arg1)
		{
			throw new System.NotImplementedException("JsonItemParser.w");
		}

		public void WM(bool arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.WM");
		}

		public void WW(object arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.WW");
		}

		public void xC(object arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.xC");
		}

		public void xQ(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.xQ");
		}

		public void N()
		{
			throw new System.NotImplementedException("JsonItemParser.N");
		}
		public void e(char[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("JsonItemParser.e");
		}
		public void M(bool arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.M");
		}
		public void D(bool arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.D");
		}

		public void M(int arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.M");
		}

		public void P(bool arg0)
		{
			throw new System.NotImplementedException("JsonItemParser.P");
		}
	}
}
