namespace SharePointConnector
{
	/// <summary>
	/// FileReader: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class FileReader
	{
		public FileReader(string arg0)
		{
		}

		public dynamic g()
		{
			throw new System.NotImplementedException("FileReader.g");
		}

		public dynamic k()
		{
			throw new System.NotImplementedException("FileReader.k");
		}

		public int O()
		{
			throw new System.NotImplementedException("FileReader.O");
		}

		public string X()
		{
			throw new System.NotImplementedException("FileReader.X");
		}
		public string F()
		{
			throw new System.NotImplementedException("FileReader.F");
		}

		public string l()
		{
			throw new System.NotImplementedException("FileReader.l");
		}
	}
}
