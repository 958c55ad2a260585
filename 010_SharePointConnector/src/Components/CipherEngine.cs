namespace SharePointConnector
{
	/// <summary>
	/// CipherEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class CipherEngine : ICryptoEngine
	{
		/// <summary>
		/// Both constructor arguments are ignored. Nothing is stored and no null check is made.
		/// </summary>
		public CipherEngine(SharePointConnector.SymmetricCipher arg0, object arg1)
		{
		}

		public void b(object arg0)
		{
			throw new System.NotImplementedException("CipherEngine.b");
		}

		/// <summary>
		/// Dispose throws NotImplementedException, so a using block over an instance raises on
		/// exit.
		/// </summary>
		public void Dispose()
		{
			throw new System.NotImplementedException("CipherEngine.Dispose");
		}

		public void I(byte[] arg0)
		{
			throw new System.NotImplementedException("CipherEngine.I");
		}

		/// <summary>
		/// iG and ip throw for any input array and either flag value. No bytes are transformed or
		/// returned.
		/// </summary>
		public byte[] iG(byte[] arg0, bool arg1)
		{
			throw new System.NotImplementedException("CipherEngine.iG");
		}

		public byte[] ip(byte[] arg0, bool arg1)
		{
			throw new System.NotImplementedException("CipherEngine.ip");
		}

		public object J()
		{
			throw new System.NotImplementedException("CipherEngine.J");
		}

		public void P(byte[] arg0)
		{
			throw new System.NotImplementedException("CipherEngine.P");
		}

		public void pb()
		{
			throw new System.NotImplementedException("CipherEngine.pb");
		}

		public void pr()
		{
			throw new System.NotImplementedException("CipherEngine.pr");
		}

		/// <summary>
		/// t() and t(int) share the message "CipherEngine.t", so the message does not show which
		/// overload threw.
		/// </summary>
		public byte[] t()
		{
			throw new System.NotImplementedException("CipherEngine.t");
		}

		public void t(int arg0)
		{
			throw new System.NotImplementedException("CipherEngine.t");
		}

		public void U(int arg0)
		{
			throw new System.NotImplementedException("CipherEngine.U");
		}

		public string w(string arg0)
		{
			throw new System.NotImplementedException("CipherEngine.w");
		}

		public void YI(string arg0)
		{
			throw new System.NotImplementedException("CipherEngine.YI");
		}

		public void Yl(string arg0)
		{
			throw new System.NotImplementedException("CipherEngine.Yl");
		}

		public void Yt(bool arg0)
		{
			throw new System.NotImplementedException("CipherEngine.Yt");
		}

		public void YU(bool arg0)
		{
			throw new System.NotImplementedException("CipherEngine.YU");
		}
		/// <summary>
		/// O takes no arguments and throws like every other member.
		/// </summary>
		public void O()
		{
			throw new System.NotImplementedException("CipherEngine.O");
		}
	}
}
