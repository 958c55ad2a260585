namespace SharePointConnector
{
	/// <summary>
	/// CertificateStoreEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class CertificateStoreEngine
	{
		/// <summary>
		/// The certificate store and the second argument are neither stored nor null-checked.
		/// </summary>
		public CertificateStoreEngine(SharePointConnector.CertificateStore arg0, object arg1)
		{
		}

		public void a(object arg0)
		{
			throw new System.NotImplementedException("CertificateStoreEngine.a");
		}

		public void c(string arg0)
		{
			throw new System.NotImplementedException("CertificateStoreEngine.c");
		}

		/// <summary>
		/// Dispose throws NotImplementedException, so wrapping an instance in using raises on exit.
		/// </summary>
		public void Dispose()
		{
			throw new System.NotImplementedException("CertificateStoreEngine.Dispose");
		}

		public void F(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("CertificateStoreEngine.F");
		}

		public object J()
		{
			throw new System.NotImplementedException("CertificateStoreEngine.J");
		}

		/// <summary>
		/// Sp is typed dynamic, yet it never returns, so no member binding on its result is ever
		/// reached.
		/// </summary>
		public dynamic Sp()
		{
			throw new System.NotImplementedException("CertificateStoreEngine.Sp");
		}

		public void ST()
		{
			throw new System.NotImplementedException("CertificateStoreEngine.ST");
		}

		public string SZ()
		{
			throw new System.NotImplementedException("CertificateStoreEngine.SZ");
		}

		public void t(string arg0)
		{
			throw new System.NotImplementedException("CertificateStoreEngine.t");
		}

		public void y(int arg0)
		{
			throw new System.NotImplementedException("CertificateStoreEngine.y");
		}

		public void z(bool arg0)
		{
			throw new System.NotImplementedException("CertificateStoreEngine.z");
		}
	}
}
