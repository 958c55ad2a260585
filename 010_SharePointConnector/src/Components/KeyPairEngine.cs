namespace SharePointConnector
{
	/// <summary>
	/// KeyPairEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class KeyPairEngine
	{
		/// <summary>
		/// Neither argument is kept, so an instance holds no reference to the KeyPairGenerator or
		/// to the second object.
		/// </summary>
		public KeyPairEngine(SharePointConnector.KeyPairGenerator arg0, object arg1)
		{
		}

		public void a(string arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.a");
		}

		public void b(bool arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.b");
		}

		public void D(string arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.D");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("KeyPairEngine.Dispose");
		}

		public void F(bool arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.F");
		}

		public void g(bool arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.g");
		}

		public void h(bool arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.h");
		}

		public void n(bool arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.n");
		}

		public void P(string arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.P");
		}

		public dynamic q()
		{
			throw new System.NotImplementedException("KeyPairEngine.q");
		}

		public void qb(byte[] arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.qb");
		}

		public void qq(string arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.qq");
		}

		public void s(bool arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.s");
		}

		public void U(bool arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.U");
		}

		public string w(string arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.w");
		}

		public void X(string arg0)
		{
			throw new System.NotImplementedException("KeyPairEngine.X");
		}
	}
}
