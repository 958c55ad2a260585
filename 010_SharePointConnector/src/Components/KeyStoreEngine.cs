namespace SharePointConnector
{
	/// <summary>
	/// KeyStoreEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class KeyStoreEngine
	{
		/// <summary>
		/// Neither argument is kept, so an instance holds no reference to the KeyStore or to the
		/// second object.
		/// </summary>
		public KeyStoreEngine(SharePointConnector.KeyStore arg0, object arg1)
		{
		}

		public void b(bool arg0)
		{
			throw new System.NotImplementedException("KeyStoreEngine.b");
		}

		public void D(byte[] arg0)
		{
			throw new System.NotImplementedException("KeyStoreEngine.D");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("KeyStoreEngine.Dispose");
		}

		public void e(bool arg0)
		{
			throw new System.NotImplementedException("KeyStoreEngine.e");
		}

		public dynamic g()
		{
			throw new System.NotImplementedException("KeyStoreEngine.g");
		}

		public byte[] J()
		{
			throw new System.NotImplementedException("KeyStoreEngine.J");
		}

		public void k(string arg0)
		{
			throw new System.NotImplementedException("KeyStoreEngine.k");
		}

		public void n(int arg0)
		{
			throw new System.NotImplementedException("KeyStoreEngine.n");
		}

		public void s()
		{
			throw new System.NotImplementedException("KeyStoreEngine.s");
		}

		public void s(object arg0)
		{
			throw new System.NotImplementedException("KeyStoreEngine.s");
		}

		public void t(byte[] arg0)
		{
			throw new System.NotImplementedException("KeyStoreEngine.t");
		}

		public void tx(bool arg0)
		{
			throw new System.NotImplementedException("KeyStoreEngine.tx");
		}

		public void tY(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("KeyStoreEngine.tY");
		}

		public void w(string arg0)
		{
			throw new System.NotImplementedException("KeyStoreEngine.w");
		}

		public void z(bool arg0)
		{
			throw new System.NotImplementedException("KeyStoreEngine.z");
		}
	}
}
