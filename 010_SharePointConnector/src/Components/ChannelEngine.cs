namespace SharePointConnector
{
	/// <summary>
	/// ChannelEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ChannelEngine
	{
		/// <summary>
		/// The stream client and the second argument are discarded, and nothing ties the engine to
		/// the client.
		/// </summary>
		public ChannelEngine(SharePointConnector.StreamClient arg0, object arg1)
		{
		}

		public void a(int arg0)
		{
			throw new System.NotImplementedException("ChannelEngine.a");
		}

		public void D(int arg0)
		{
			throw new System.NotImplementedException("ChannelEngine.D");
		}

		/// <summary>
		/// Dispose throws NotImplementedException, so a using block around an instance throws on
		/// exit. Inside a finally it replaces any exception already in flight.
		/// </summary>
		public void Dispose()
		{
			throw new System.NotImplementedException("ChannelEngine.Dispose");
		}

		public void e(int arg0)
		{
			throw new System.NotImplementedException("ChannelEngine.e");
		}

		public void EC(bool arg0)
		{
			throw new System.NotImplementedException("ChannelEngine.EC");
		}

		public void Ei(string arg0)
		{
			throw new System.NotImplementedException("ChannelEngine.Ei");
		}

		public void EN(int arg0)
		{
			throw new System.NotImplementedException("ChannelEngine.EN");
		}

		public void EQ(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("ChannelEngine.EQ");
		}

		public void EY(bool arg0)
		{
			throw new System.NotImplementedException("ChannelEngine.EY");
		}

		public string Go()
		{
			throw new System.NotImplementedException("ChannelEngine.Go");
		}

		public void GQ()
		{
			throw new System.NotImplementedException("ChannelEngine.GQ");
		}

		public int GT()
		{
			throw new System.NotImplementedException("ChannelEngine.GT");
		}

		public void hC(int arg0)
		{
			throw new System.NotImplementedException("ChannelEngine.hC");
		}

		public void J()
		{
			throw new System.NotImplementedException("ChannelEngine.J");
		}

		/// <summary>
		/// s throws for any pair of strings, nulls included.
		/// </summary>
		public void s(string arg0, string arg1)
		{
			throw new System.NotImplementedException("ChannelEngine.s");
		}

		public void SW(bool arg0)
		{
			throw new System.NotImplementedException("ChannelEngine.SW");
		}

		public void t(bool arg0)
		{
			throw new System.NotImplementedException("ChannelEngine.t");
		}

		/// <summary>
		/// U throws without touching the array, so null, empty and filled input behave the same.
		/// </summary>
		public void U(byte[] arg0)
		{
			throw new System.NotImplementedException("ChannelEngine.U");
		}

		public void wX(bool arg0)
		{
			throw new System.NotImplementedException("ChannelEngine.wX");
		}

		/// <summary>
		/// y and GT always throw, so no bool or int result reaches callers. There is no default
		/// such as false or zero.
		/// </summary>
		public bool y()
		{
			throw new System.NotImplementedException("ChannelEngine.y");
		}
	}
}
