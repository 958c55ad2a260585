namespace SharePointConnector
{
	/// <summary>
	/// FileCore: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class FileCore
	{
		/// <summary>
		/// Neither argument is kept, so an instance holds no reference to the FileWrapper or to the
		/// second object.
		/// </summary>
		public FileCore(SharePointConnector.FileWrapper arg0, object arg1)
		{
		}

		public void a(string arg0)
		{
			throw new System.NotImplementedException("FileCore.a");
		}

		public void b(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("FileCore.b");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("FileCore.Dispose");
		}

		public void hf(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("FileCore.hf");
		}

		public void ia(string arg0)
		{
			throw new System.NotImplementedException("FileCore.ia");
		}

		public void Km()
		{
			throw new System.NotImplementedException("FileCore.Km");
		}

		public void KY()
		{
			throw new System.NotImplementedException("FileCore.KY");
		}

		public void l(int arg0)
		{
			throw new System.NotImplementedException("FileCore.l");
		}

		public System.Collections.ArrayList M()
		{
			throw new System.NotImplementedException("FileCore.M");
		}

		public void of(string arg0)
		{
			throw new System.NotImplementedException("FileCore.of");
		}

		public void U(string arg0)
		{
			throw new System.NotImplementedException("FileCore.U");
		}

		public void V()
		{
			throw new System.NotImplementedException("FileCore.V");
		}

		public string w(object arg0)
		{
			throw new System.NotImplementedException("FileCore.w");
		}

		public void X(int arg0)
		{
			throw new System.NotImplementedException("FileCore.X");
		}

		public void y(string arg0)
		{
			throw new System.NotImplementedException("FileCore.y");
		}
	}
}
