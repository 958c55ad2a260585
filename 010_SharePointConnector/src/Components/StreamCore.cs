namespace SharePointConnector
{
	/// <summary>
	/// StreamCore: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class StreamCore
	{
		public StreamCore(SharePointConnector.StreamProxy arg0, object arg1)
		{
		}

		public void a(string arg0)
		{
			throw new System.NotImplementedException("StreamCore.a");
		}

		public void b(string arg0)
		{
			throw new System.NotImplementedException("StreamCore.b");
		}

		public void D(string arg0)
		{
			throw new System.NotImplementedException("StreamCore.D");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("StreamCore.Dispose");
		}

		public int e()
		{
			throw new System.NotImplementedException("StreamCore.e");
		}

		public void EQ(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("StreamCore.EQ");
		}

		public System.Collections.ArrayList g()
		{
			throw new System.NotImplementedException("StreamCore.g");
		}

		public void g(int arg0)
		{
			throw new System.NotImplementedException("StreamCore.g");
		}

		public void GZ(int arg0)
		{
			throw new System.NotImplementedException("StreamCore.GZ");
		}

		public ProxyOptions iy()
		{
			throw new System.NotImplementedException("StreamCore.iy");
		}

		public void J(string arg0)
		{
			throw new System.NotImplementedException("StreamCore.J");
		}

		public void l(string arg0, string arg1, int arg2)
		{
			throw new System.NotImplementedException("StreamCore.l");
		}

		public void O(string arg0)
		{
			throw new System.NotImplementedException("StreamCore.O");
		}

		public void P()
		{
			throw new System.NotImplementedException("StreamCore.P");
		}

		public void s()
		{
			throw new System.NotImplementedException("StreamCore.s");
		}

		public void s(string arg0)
		{
			throw new System.NotImplementedException("StreamCore.s");
		}

		public FirewallOptions tV()
		{
			throw new System.NotImplementedException("StreamCore.tV");
		}

		public void U()
		{
			throw new System.NotImplementedException("StreamCore.U");
		}

		public void VG(SharePointConnector.NativeProxySettings arg0)
		{
			throw new System.NotImplementedException("StreamCore.VG");
		}

		public void wB(SharePointConnector.NativeAuthRequest arg0)
		{
			throw new System.NotImplementedException("StreamCore.wB");
		}

		public string WU(string arg0)
		{
			throw new System.NotImplementedException("StreamCore.WU");
		}

		public void X(string arg0, string arg1, string arg2)
		{
			throw new System.NotImplementedException("StreamCore.X");
		}
	}
}
