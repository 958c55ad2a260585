namespace SharePointConnector
{
	/// <summary>
	/// SessionCore: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class SessionCore : ISessionOps
	{
		public SessionCore(SharePointConnector.SessionProxy arg0, object arg1)
		{
		}

		public void a(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.a");
		}

		public void a(string arg0, string arg1)
		{
			throw new System.NotImplementedException("SessionCore.a");
		}

		public System.Collections.ArrayList b()
		{
			throw new System.NotImplementedException("SessionCore.b");
		}

		public void b(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.b");
		}

		public void c()
		{
			throw new System.NotImplementedException("SessionCore.c");
		}

		public void D(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.D");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("SessionCore.Dispose");
		}

		public void e()
		{
			throw new System.NotImplementedException("SessionCore.e");
		}

		public void EQ(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("SessionCore.EQ");
		}

		public void F()
		{
			throw new System.NotImplementedException("SessionCore.F");
		}

		public System.Collections.ArrayList g()
		{
			throw new System.NotImplementedException("SessionCore.g");
		}

		public void g(int arg0)
		{
			throw new System.NotImplementedException("SessionCore.g");
		}

		public void GZ(int arg0)
		{
			throw new System.NotImplementedException("SessionCore.GZ");
		}

		public ProxyOptions iy()
		{
			throw new System.NotImplementedException("SessionCore.iy");
		}

		public void k()
		{
			throw new System.NotImplementedException("SessionCore.k");
		}

		public void k(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.k");
		}

		public void M(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.M");
		}

		public void O()
		{
			throw new System.NotImplementedException("SessionCore.O");
		}

		public void O(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.O");
		}

		public void P()
		{
			throw new System.NotImplementedException("SessionCore.P");
		}

		public System.Collections.ArrayList r()
		{
			throw new System.NotImplementedException("SessionCore.r");
		}

		public FirewallOptions tV()
		{
			throw new System.NotImplementedException("SessionCore.tV");
		}

		public void U()
		{
			throw new System.NotImplementedException("SessionCore.U");
		}

		public void U(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.U");
		}

		public void U(string arg0, string arg1)
		{
			throw new System.NotImplementedException("SessionCore.U");
		}

		public void V()
		{
			throw new System.NotImplementedException("SessionCore.V");
		}

		public void V(int arg0)
		{
			throw new System.NotImplementedException("SessionCore.V");
		}

		public void VG(SharePointConnector.NativeProxySettings arg0)
		{
			throw new System.NotImplementedException("SessionCore.VG");
		}

		public void w(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.w");
		}

		public void wB(SharePointConnector.NativeAuthRequest arg0)
		{
			throw new System.NotImplementedException("SessionCore.wB");
		}

		public void X(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.X");
		}
	}
}
