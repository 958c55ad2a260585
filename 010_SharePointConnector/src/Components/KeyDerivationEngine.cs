namespace SharePointConnector
{
	/// <summary>
	/// KeyDerivationEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class KeyDerivationEngine
	{
		/// <summary>
		/// Neither argument is kept, so an instance holds no reference to the KeyDerivation or to
		/// the second object.
		/// </summary>
		public KeyDerivationEngine(SharePointConnector.KeyDerivation arg0, object arg1)
		{
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("KeyDerivationEngine.Dispose");
		}

		public void e(int arg0)
		{
			throw new System.NotImplementedException("KeyDerivationEngine.e");
		}

		public void F(byte[] arg0)
		{
			throw new System.NotImplementedException("KeyDerivationEngine.F");
		}

		public byte[] h()
		{
			throw new System.NotImplementedException("KeyDerivationEngine.h");
		}

		public void k(int arg0)
		{
			throw new System.NotImplementedException("KeyDerivationEngine.k");
		}

		public void l(int arg0)
		{
			throw new System.NotImplementedException("KeyDerivationEngine.l");
		}

		public void r(int arg0)
		{
			throw new System.NotImplementedException("KeyDerivationEngine.r");
		}

		public void U()
		{
			throw new System.NotImplementedException("KeyDerivationEngine.U");
		}
	}
}
