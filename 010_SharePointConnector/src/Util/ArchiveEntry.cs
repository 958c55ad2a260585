namespace SharePointConnector
{
	/// <summary>
	/// ArchiveEntry: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ArchiveEntry
	{
		public ArchiveEntry(string arg0, SharePointConnector.NativeStream arg1)
		{
		}
		public long D()
		{
			throw new System.NotImplementedException("ArchiveEntry.D");
		}

		public void I(string arg0)
		{
			throw new System.NotImplementedException("ArchiveEntry.I");
		}

		public long l()
		{
			throw new System.NotImplementedException("ArchiveEntry.l");
		}

		public string M()
		{
			throw new System.NotImplementedException("ArchiveEntry.M");
		}

		public string n()
		{
			throw new System.NotImplementedException("ArchiveEntry.n");
		}

		public long q()
		{
			throw new System.NotImplementedException("ArchiveEntry.q");
		}
	}
}
