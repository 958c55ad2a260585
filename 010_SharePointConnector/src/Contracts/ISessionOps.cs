namespace SharePointConnector
{
	/// <summary>
	/// ISessionOps: compile-level declaration; members are added from its callers.
	/// </summary>
	internal abstract class ISessionOps : dEx, ICryptoEngine
	{
		public virtual void OnError(int code, string message) { }

		protected internal virtual string ReadOption(ljr option) { return null; }
		public ISessionOps()
		{
		}

		public ISessionOps(object arg0, object arg1)
		{
		}

		public void b(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.b");
		}

		public int e()
		{
			throw new System.NotImplementedException("ISessionOps.e");
		}

		public void oo()
		{
			throw new System.NotImplementedException("ISessionOps.oo");
		}

		public void oW()
		{
			throw new System.NotImplementedException("ISessionOps.oW");
		}

		public void w(SharePointConnector.lOh arg0, SharePointConnector.lOh arg1)
		{
			throw new System.NotImplementedException("ISessionOps.w");
		}

		public string X(int arg0)
		{
			throw new System.NotImplementedException("ISessionOps.X");
		}
		public void a(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.a");
		}

		public void a(SharePointConnector.lOh arg0, SharePointConnector.lOh arg1)
		{
			throw new System.NotImplementedException("ISessionOps.a");
		}

		public dynamic B;

		public void D(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.D");
		}

		public void db(int arg0)
		{
			throw new System.NotImplementedException("ISessionOps.db");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("ISessionOps.Dispose");
		}

		public object dlv;

		public dEx E;

		public void EL(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.EL");
		}

		public void EQ(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("ISessionOps.EQ");
		}

		public string F(object arg0)
		{
			throw new System.NotImplementedException("ISessionOps.F");
		}

		public void F(string arg0, string arg1)
		{
			throw new System.NotImplementedException("ISessionOps.F");
		}

		public void g(int arg0)
		{
			throw new System.NotImplementedException("ISessionOps.g");
		}

		public void g(string arg0, object arg1, object arg2)
		{
			throw new System.NotImplementedException("ISessionOps.g");
		}

		public void GE()
		{
			throw new System.NotImplementedException("ISessionOps.GE");
		}

		public void GZ()
		{
			throw new System.NotImplementedException("ISessionOps.GZ");
		}

		public void GZ(int arg0)
		{
			throw new System.NotImplementedException("ISessionOps.GZ");
		}

		public void h(object arg0)
		{
			throw new System.NotImplementedException("ISessionOps.h");
		}

		public bool I(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.I");
		}

		public ProxyOptions iy()
		{
			throw new System.NotImplementedException("ISessionOps.iy");
		}

		public int M(string arg0, string arg1)
		{
			throw new System.NotImplementedException("ISessionOps.M");
		}

		public int n(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.n");
		}

		public void O(object arg0)
		{
			throw new System.NotImplementedException("ISessionOps.O");
		}

		public void OM(SharePointConnector.lOh arg0, bool arg1)
		{
			throw new System.NotImplementedException("ISessionOps.OM");
		}

		public void P()
		{
			throw new System.NotImplementedException("ISessionOps.P");
		}

		public void P(string arg0, string arg1)
		{
			throw new System.NotImplementedException("ISessionOps.P");
		}

		public bool q(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.q");
		}

		public void q(object arg0, bool arg1)
		{
			throw new System.NotImplementedException("ISessionOps.q");
		}

		public int r()
		{
			throw new System.NotImplementedException("ISessionOps.r");
		}

		public void r(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.r");
		}

		public void r(string arg0, SharePointConnector.ljs arg1)
		{
			throw new System.NotImplementedException("ISessionOps.r");
		}

		public void r(string arg0, string arg1, SharePointConnector.lOh arg2)
		{
			throw new System.NotImplementedException("ISessionOps.r");
		}

		public void s(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.s");
		}

		public void s(SharePointConnector.NativeStream arg0, SharePointConnector.ljs arg1)
		{
			throw new System.NotImplementedException("ISessionOps.s");
		}

		public FirewallOptions tV()
		{
			throw new System.NotImplementedException("ISessionOps.tV");
		}

		public object U()
		{
			throw new System.NotImplementedException("ISessionOps.U");
		}

		public void U(object arg0)
		{
			throw new System.NotImplementedException("ISessionOps.U");
		}

		public void Vd(int arg0)
		{
			throw new System.NotImplementedException("ISessionOps.Vd");
		}

		public void VG(SharePointConnector.NativeProxySettings arg0)
		{
			throw new System.NotImplementedException("ISessionOps.VG");
		}

		public void wB(SharePointConnector.NativeAuthRequest arg0)
		{
			throw new System.NotImplementedException("ISessionOps.wB");
		}

		public string w(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.WU");
		}
		public string WU(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.WU");
		}
		public object J()
		{
			throw new System.NotImplementedException("ISessionOps.J");
		}

		public void O()
		{
			throw new System.NotImplementedException("ISessionOps.O");
		}
		public void b(string arg0, SharePointConnector.lOh arg1)
		{
			throw new System.NotImplementedException("ISessionOps.b");
		}

		public void e(string arg0, string arg1)
		{
			throw new System.NotImplementedException("ISessionOps.e");
		}

		public string q()
		{
			throw new System.NotImplementedException("ISessionOps.q");
		}

		public bool X(string arg0, bool arg1)
		{
			throw new System.NotImplementedException("ISessionOps.X");
		}
		public string c()
		{
			throw new System.NotImplementedException("ISessionOps.c");
		}

		public object y()
		{
			throw new System.NotImplementedException("ISessionOps.y");
		}

		public int y(string arg0)
		{
			throw new System.NotImplementedException("ISessionOps.y");
		}
	}
}
