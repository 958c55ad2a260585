namespace SharePointConnector
{
	/// <summary>
	/// StreamEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class StreamEngine
	{
		public StreamEngine(SharePointConnector.CallForwarder arg0, object arg1)
		{
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("StreamEngine.Dispose");
		}

		public void Ef(string arg0)
		{
			throw new System.NotImplementedException("StreamEngine.Ef");
		}

		public void EN(int arg0)
		{
			throw new System.NotImplementedException("StreamEngine.EN");
		}

		public void EY(bool arg0)
		{
			throw new System.NotImplementedException("StreamEngine.EY");
		}

		public void GZ(int arg0)
		{
			throw new System.NotImplementedException("StreamEngine.GZ");
		}

		public void hC(int arg0)
		{
			throw new System.NotImplementedException("StreamEngine.hC");
		}

		public string w(string arg0)
		{
			throw new System.NotImplementedException("StreamEngine.w");
		}

		public void wq(byte[] arg0)
		{
			throw new System.NotImplementedException("StreamEngine.wq");
		}

		public void wX(bool arg0)
		{
			throw new System.NotImplementedException("StreamEngine.wX");
		}

		public void wy(int arg0)
		{
			throw new System.NotImplementedException("StreamEngine.wy");
		}
	}
}
