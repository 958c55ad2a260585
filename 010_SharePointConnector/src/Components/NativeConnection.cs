namespace SharePointConnector
{
	/// <summary>
	/// NativeConnection: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class NativeConnection : ISessionOps
	{
		/// <summary>
		/// Neither argument is kept, so an instance holds no reference to the ConnectionWrapper or
		/// to the second object.
		/// </summary>
		public NativeConnection(SharePointConnector.ConnectionWrapper arg0, object arg1)
		{
		}

		public void a(string arg0)
		{
			throw new System.NotImplementedException("NativeConnection.a");
		}

		public void b(string arg0)
		{
			throw new System.NotImplementedException("NativeConnection.b");
		}

		public string c()
		{
			throw new System.NotImplementedException("NativeConnection.c");
		}

		public void D(string arg0)
		{
			throw new System.NotImplementedException("NativeConnection.D");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("NativeConnection.Dispose");
		}

		public void EQ(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("NativeConnection.EQ");
		}

		public bool F()
		{
			throw new System.NotImplementedException("NativeConnection.F");
		}

		public void F(string arg0)
		{
			throw new System.NotImplementedException("NativeConnection.F");
		}

		public void g(object arg0)
		{
			throw new System.NotImplementedException("NativeConnection.g");
		}

		public void GZ(int arg0)
		{
			throw new System.NotImplementedException("NativeConnection.GZ");
		}

		public ProxyOptions iy()
		{
			throw new System.NotImplementedException("NativeConnection.iy");
		}

		public string J()
		{
			throw new System.NotImplementedException("NativeConnection.J");
		}

		public void J(bool arg0)
		{
			throw new System.NotImplementedException("NativeConnection.J");
		}

		public string l()
		{
			throw new System.NotImplementedException("NativeConnection.l");
		}

		public string P()
		{
			throw new System.NotImplementedException("NativeConnection.P");
		}

		public void Pc()
		{
			throw new System.NotImplementedException("NativeConnection.Pc");
		}

		public void PJ()
		{
			throw new System.NotImplementedException("NativeConnection.PJ");
		}

		public void PS()
		{
			throw new System.NotImplementedException("NativeConnection.PS");
		}

		public void Pv()
		{
			throw new System.NotImplementedException("NativeConnection.Pv");
		}

		public void PW()
		{
			throw new System.NotImplementedException("NativeConnection.PW");
		}

		public void s(string arg0)
		{
			throw new System.NotImplementedException("NativeConnection.s");
		}

		public FirewallOptions tV()
		{
			throw new System.NotImplementedException("NativeConnection.tV");
		}

		public string U()
		{
			throw new System.NotImplementedException("NativeConnection.U");
		}

		public void V(string arg0)
		{
			throw new System.NotImplementedException("NativeConnection.V");
		}

		public void VG(SharePointConnector.NativeProxySettings arg0)
		{
			throw new System.NotImplementedException("NativeConnection.VG");
		}

		public void w(string arg0)
		{
			throw new System.NotImplementedException("NativeConnection.w");
		}

		public void wB(SharePointConnector.NativeAuthRequest arg0)
		{
			throw new System.NotImplementedException("NativeConnection.wB");
		}

		public string X()
		{
			throw new System.NotImplementedException("NativeConnection.X");
		}

		public void y(string arg0)
		{
			throw new System.NotImplementedException("NativeConnection.y");
		}
	}
}
