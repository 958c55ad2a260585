namespace SharePointConnector
{
	/// <summary>
	/// NativeClient: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class NativeClient
	{
		/// <summary>
		/// Neither argument is kept, so an instance holds no reference to the ProtocolClient2 or to
		/// the second object.
		/// </summary>
		public NativeClient(SharePointConnector.ProtocolClient2 arg0, object arg1)
		{
		}

		public void c(string arg0)
		{
			throw new System.NotImplementedException("NativeClient.c");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("NativeClient.Dispose");
		}

		public void e(string arg0, int arg1, string arg2, int arg3)
		{
			throw new System.NotImplementedException("NativeClient.e");
		}

		public void EQ(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("NativeClient.EQ");
		}

		public void F(string arg0)
		{
			throw new System.NotImplementedException("NativeClient.F");
		}

		public string F(string arg0, string arg1, string arg2)
		{
			throw new System.NotImplementedException("NativeClient.F");
		}

		public void g(byte[] arg0)
		{
			throw new System.NotImplementedException("NativeClient.g");
		}

		public void g(string arg0, int arg1)
		{
			throw new System.NotImplementedException("NativeClient.g");
		}

		public void Gj()
		{
			throw new System.NotImplementedException("NativeClient.Gj");
		}

		public void GZ(int arg0)
		{
			throw new System.NotImplementedException("NativeClient.GZ");
		}

		public void h(string arg0)
		{
			throw new System.NotImplementedException("NativeClient.h");
		}

		public void hT(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("NativeClient.hT");
		}

		public ProxyOptions iy()
		{
			throw new System.NotImplementedException("NativeClient.iy");
		}

		public void k(string arg0)
		{
			throw new System.NotImplementedException("NativeClient.k");
		}

		public void n(string arg0)
		{
			throw new System.NotImplementedException("NativeClient.n");
		}

		public void O(int arg0)
		{
			throw new System.NotImplementedException("NativeClient.O");
		}

		public void P(string arg0)
		{
			throw new System.NotImplementedException("NativeClient.P");
		}

		public void P(string arg0, int arg1, long arg2)
		{
			throw new System.NotImplementedException("NativeClient.P");
		}

		public void r(bool arg0)
		{
			throw new System.NotImplementedException("NativeClient.r");
		}

		public System.Collections.ArrayList s()
		{
			throw new System.NotImplementedException("NativeClient.s");
		}

		public void s(string arg0, string arg1)
		{
			throw new System.NotImplementedException("NativeClient.s");
		}

		public FirewallOptions tV()
		{
			throw new System.NotImplementedException("NativeClient.tV");
		}

		public string V()
		{
			throw new System.NotImplementedException("NativeClient.V");
		}

		public string V(string arg0, string arg1)
		{
			throw new System.NotImplementedException("NativeClient.V");
		}

		public void VG(SharePointConnector.NativeProxySettings arg0)
		{
			throw new System.NotImplementedException("NativeClient.VG");
		}

		public void w()
		{
			throw new System.NotImplementedException("NativeClient.w");
		}

		public void wB(SharePointConnector.NativeAuthRequest arg0)
		{
			throw new System.NotImplementedException("NativeClient.wB");
		}

		public void X(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("NativeClient.X");
		}

		public void y(string arg0)
		{
			throw new System.NotImplementedException("NativeClient.y");
		}

		public void y(string arg0, int arg1)
		{
			throw new System.NotImplementedException("NativeClient.y");
		}

		public void z(string arg0)
		{
			throw new System.NotImplementedException("NativeClient.z");
		}
	}
}
