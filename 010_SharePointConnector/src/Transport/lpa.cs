namespace SharePointConnector
{
	/// <summary>
	/// lpa: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class lpa
	{
		public lpa(SharePointConnector.FtpConnection arg0, object arg1)
		{
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("lpa.Dispose");
		}

		public void Ef(string arg0)
		{
			throw new System.NotImplementedException("lpa.Ef");
		}

		public void EL(string arg0)
		{
			throw new System.NotImplementedException("lpa.EL");
		}

		public void EQ(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("lpa.EQ");
		}

		public void Gj()
		{
			throw new System.NotImplementedException("lpa.Gj");
		}

		public void GZ(int arg0)
		{
			throw new System.NotImplementedException("lpa.GZ");
		}

		public void hC(int arg0)
		{
			throw new System.NotImplementedException("lpa.hC");
		}

		public void hT(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("lpa.hT");
		}

		public void J()
		{
			throw new System.NotImplementedException("lpa.J");
		}

		public void J(string arg0)
		{
			throw new System.NotImplementedException("lpa.J");
		}

		public void k(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("lpa.k");
		}

		public void n(bool arg0)
		{
			throw new System.NotImplementedException("lpa.n");
		}

		public void O()
		{
			throw new System.NotImplementedException("lpa.O");
		}

		public void P(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("lpa.P");
		}

		public System.Collections.ArrayList Pr()
		{
			throw new System.NotImplementedException("lpa.Pr");
		}

		public void q()
		{
			throw new System.NotImplementedException("lpa.q");
		}

		public void t(string arg0)
		{
			throw new System.NotImplementedException("lpa.t");
		}

		public FirewallOptions tV()
		{
			throw new System.NotImplementedException("lpa.tV");
		}

		public void U()
		{
			throw new System.NotImplementedException("lpa.U");
		}

		public void Wa(string arg0)
		{
			throw new System.NotImplementedException("lpa.Wa");
		}

		public void wB(SharePointConnector.NativeAuthRequest arg0)
		{
			throw new System.NotImplementedException("lpa.wB");
		}

		public void Wg(string arg0)
		{
			throw new System.NotImplementedException("lpa.Wg");
		}

		public void WJ(bool arg0)
		{
			throw new System.NotImplementedException("lpa.WJ");
		}

		public void WO(string arg0)
		{
			throw new System.NotImplementedException("lpa.WO");
		}

		public void Ws(string arg0)
		{
			throw new System.NotImplementedException("lpa.Ws");
		}

		public void Wt(int arg0)
		{
			throw new System.NotImplementedException("lpa.Wt");
		}

		public void WU(string arg0)
		{
			throw new System.NotImplementedException("lpa.WU");
		}

		public void wy(int arg0)
		{
			throw new System.NotImplementedException("lpa.wy");
		}
	}
}
