namespace SharePointConnector
{
	/// <summary>
	/// FileWriterEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class FileWriterEngine
	{
		/// <summary>
		/// Neither argument is kept, so an instance holds no reference to the FileWriter or to the
		/// second object.
		/// </summary>
		public FileWriterEngine(SharePointConnector.FileWriter arg0, object arg1)
		{
		}

		public void a(string arg0)
		{
			throw new System.NotImplementedException("FileWriterEngine.a");
		}

		public void b()
		{
			throw new System.NotImplementedException("FileWriterEngine.b");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("FileWriterEngine.Dispose");
		}

		public void e(bool arg0)
		{
			throw new System.NotImplementedException("FileWriterEngine.e");
		}

		public void h(byte[] arg0)
		{
			throw new System.NotImplementedException("FileWriterEngine.h");
		}

		public void J(int arg0)
		{
			throw new System.NotImplementedException("FileWriterEngine.J");
		}

		public void kS(string arg0)
		{
			throw new System.NotImplementedException("FileWriterEngine.kS");
		}

		public void M(string arg0)
		{
			throw new System.NotImplementedException("FileWriterEngine.M");
		}

		public void t(string arg0)
		{
			throw new System.NotImplementedException("FileWriterEngine.t");
		}

		public byte[] w()
		{
			throw new System.NotImplementedException("FileWriterEngine.w");
		}

		public string w(string arg0)
		{
			throw new System.NotImplementedException("FileWriterEngine.w");
		}

		public void y(int arg0)
		{
			throw new System.NotImplementedException("FileWriterEngine.y");
		}
	}
}
