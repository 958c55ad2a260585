namespace SharePointConnector
{
	/// <summary>
	/// ChunkBuffer: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ChunkBuffer
	{
		public int b()
		{
			throw new System.NotImplementedException("ChunkBuffer.b");
		}

		public string F()
		{
			throw new System.NotImplementedException("ChunkBuffer.F");
		}

		public string g()
		{
			throw new System.NotImplementedException("ChunkBuffer.g");
		}

		public void l(string arg0)
		{
			throw new System.NotImplementedException("ChunkBuffer.l");
		}

		public byte[] n()
		{
			throw new System.NotImplementedException("ChunkBuffer.n");
		}

		public void O(byte[] arg0)
		{
			throw new System.NotImplementedException("ChunkBuffer.O");
		}

		public void t(byte[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("ChunkBuffer.t");
		}

		public void V(string arg0)
		{
			throw new System.NotImplementedException("ChunkBuffer.V");
		}
	}
}
