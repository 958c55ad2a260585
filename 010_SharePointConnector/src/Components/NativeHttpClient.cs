namespace SharePointConnector
{
	/// <summary>
	/// NativeHttpClient: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class NativeHttpClient
	{
		public NativeHttpClient(SharePointConnector.HttpConnection arg0, object arg1)
		{
		}

		public void a(string arg0)
		{
			throw new System.NotImplementedException("NativeHttpClient.a");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("NativeHttpClient.Dispose");
		}

		public void EQ(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("NativeHttpClient.EQ");
		}

		public void Gj()
		{
			throw new System.NotImplementedException("NativeHttpClient.Gj");
		}

		public void GZ(int arg0)
		{
			throw new System.NotImplementedException("NativeHttpClient.GZ");
		}

		public void hT(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("NativeHttpClient.hT");
		}

		public ProxyOptions iy()
		{
			throw new System.NotImplementedException("NativeHttpClient.iy");
		}

		public void k(string arg0)
		{
			throw new System.NotImplementedException("NativeHttpClient.k");
		}

		public System.Collections.ArrayList n()
		{
			throw new System.NotImplementedException("NativeHttpClient.n");
		}

		public void O(int arg0)
		{
			throw new System.NotImplementedException("NativeHttpClient.O");
		}

		public void P(string arg0)
		{
			throw new System.NotImplementedException("NativeHttpClient.P");
		}

		public string r()
		{
			throw new System.NotImplementedException("NativeHttpClient.r");
		}

		public void r(object arg0)
		{
			throw new System.NotImplementedException("NativeHttpClient.r");
		}

		public void s(string arg0)
		{
			throw new System.NotImplementedException("NativeHttpClient.s");
		}

		public FirewallOptions tV()
		{
			throw new System.NotImplementedException("NativeHttpClient.tV");
		}

		public void VG(SharePointConnector.NativeProxySettings arg0)
		{
			throw new System.NotImplementedException("NativeHttpClient.VG");
		}

		public void w(string arg0)
		{
			throw new System.NotImplementedException("NativeHttpClient.w");
		}

		public void wB(SharePointConnector.NativeAuthRequest arg0)
		{
			throw new System.NotImplementedException("NativeHttpClient.wB");
		}
	}
}
