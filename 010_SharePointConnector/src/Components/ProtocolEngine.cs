namespace SharePointConnector
{
	/// <summary>
	/// ProtocolEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ProtocolEngine
	{
		/// <summary>
		/// Neither argument is kept, so an instance holds no reference to the ProtocolClient or to
		/// the second object.
		/// </summary>
		public ProtocolEngine(SharePointConnector.ProtocolClient arg0, object arg1)
		{
		}

		public string @is()
		{
			throw new System.NotImplementedException("ProtocolEngine.@is");
		}

		public int c()
		{
			throw new System.NotImplementedException("ProtocolEngine.c");
		}

		public void db(int arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.db");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("ProtocolEngine.Dispose");
		}

		public void dO(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.dO");
		}

		public void dr(long arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.dr");
		}

		public void dy(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.dy");
		}

		public void Ei(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Ei");
		}

		public void EK(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.EK");
		}

		public void EL(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.EL");
		}

		public void Em(bool arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Em");
		}

		public void Eo(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Eo");
		}

		public void EQ(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.EQ");
		}

		public void Gj()
		{
			throw new System.NotImplementedException("ProtocolEngine.Gj");
		}

		public void GZ(int arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.GZ");
		}

		public void h(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.h");
		}

		public void hT(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.hT");
		}

		public string ic()
		{
			throw new System.NotImplementedException("ProtocolEngine.ic");
		}

		public byte[] iD()
		{
			throw new System.NotImplementedException("ProtocolEngine.iD");
		}

		public bool iF()
		{
			throw new System.NotImplementedException("ProtocolEngine.iF");
		}

		public string iP()
		{
			throw new System.NotImplementedException("ProtocolEngine.iP");
		}

		public string ir()
		{
			throw new System.NotImplementedException("ProtocolEngine.ir");
		}

		public ProxyOptions iy()
		{
			throw new System.NotImplementedException("ProtocolEngine.iy");
		}

		public void k(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.k");
		}

		public string PA()
		{
			throw new System.NotImplementedException("ProtocolEngine.PA");
		}

		public int PD()
		{
			throw new System.NotImplementedException("ProtocolEngine.PD");
		}

		public string PF()
		{
			throw new System.NotImplementedException("ProtocolEngine.PF");
		}

		public int Pi()
		{
			throw new System.NotImplementedException("ProtocolEngine.Pi");
		}

		public string Pj()
		{
			throw new System.NotImplementedException("ProtocolEngine.Pj");
		}

		public System.Collections.ArrayList PO()
		{
			throw new System.NotImplementedException("ProtocolEngine.PO");
		}

		public byte[] Pq()
		{
			throw new System.NotImplementedException("ProtocolEngine.Pq");
		}

		public string Ps()
		{
			throw new System.NotImplementedException("ProtocolEngine.Ps");
		}

		public dynamic Pt()
		{
			throw new System.NotImplementedException("ProtocolEngine.Pt");
		}

		public void r(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.r");
		}

		public void s(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.s");
		}

		public void t(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.t");
		}

		public bool tE()
		{
			throw new System.NotImplementedException("ProtocolEngine.tE");
		}

		public FirewallOptions tV()
		{
			throw new System.NotImplementedException("ProtocolEngine.tV");
		}

		public void V(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.V");
		}

		public void Va(int arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Va");
		}

		public void VC(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.VC");
		}

		public void Vf(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Vf");
		}

		public void VG(SharePointConnector.NativeProxySettings arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.VG");
		}

		public void Vh(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Vh");
		}

		public void Vj(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Vj");
		}

		public void Vk(bool arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Vk");
		}

		public void Vl(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Vl");
		}

		public void Vm(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Vm");
		}

		public void VO(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.VO");
		}

		public void Vr(byte[] arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Vr");
		}

		public void Vt(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Vt");
		}

		public void Vu(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Vu");
		}

		public void Vx(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Vx");
		}

		public void Vz(string arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.Vz");
		}

		public void wB(SharePointConnector.NativeAuthRequest arg0)
		{
			throw new System.NotImplementedException("ProtocolEngine.wB");
		}

		public void y()
		{
			throw new System.NotImplementedException("ProtocolEngine.y");
		}
	}
}
