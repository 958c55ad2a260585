namespace SharePointConnector
{
	/// <summary>
	/// FileItem2: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class FileItem2
	{
		/// <summary>
		/// Neither argument is kept, so nothing passed here reaches the other members.
		/// </summary>
		public FileItem2(string arg0, SharePointConnector.NativeStream arg1)
		{
		}
		public long D()
		{
			throw new System.NotImplementedException("FileItem2.D");
		}

		public void I(string arg0)
		{
			throw new System.NotImplementedException("FileItem2.I");
		}

		public long l()
		{
			throw new System.NotImplementedException("FileItem2.l");
		}

		public string M()
		{
			throw new System.NotImplementedException("FileItem2.M");
		}

		public long q()
		{
			throw new System.NotImplementedException("FileItem2.q");
		}
	}
}
