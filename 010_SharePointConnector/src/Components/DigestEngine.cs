namespace SharePointConnector
{
	/// <summary>
	/// DigestEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class DigestEngine
	{
		/// <summary>
		/// Neither argument is kept, so an instance holds no reference to the DigestComputer or to
		/// the second object.
		/// </summary>
		public DigestEngine(SharePointConnector.DigestComputer arg0, object arg1)
		{
		}

		public void D()
		{
			throw new System.NotImplementedException("DigestEngine.D");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("DigestEngine.Dispose");
		}

		public void e(bool arg0)
		{
			throw new System.NotImplementedException("DigestEngine.e");
		}

		public void n(object arg0)
		{
			throw new System.NotImplementedException("DigestEngine.n");
		}

		public byte[] s()
		{
			throw new System.NotImplementedException("DigestEngine.s");
		}

		public void s(int arg0)
		{
			throw new System.NotImplementedException("DigestEngine.s");
		}

		public void U(byte[] arg0)
		{
			throw new System.NotImplementedException("DigestEngine.U");
		}

		public string w(string arg0)
		{
			throw new System.NotImplementedException("DigestEngine.w");
		}

		public void y(string arg0)
		{
			throw new System.NotImplementedException("DigestEngine.y");
		}
	}
}
