namespace SharePointConnector
{
	/// <summary>
	/// FtpListEntry: one entry of an FTP listing: its name (Em) and whether it is a directory (EY).
	/// </summary>
	internal class FtpListEntry
	{
		private readonly string name;
		private readonly bool directory;

		public FtpListEntry(string name, bool directory)
		{
			this.name = name;
			this.directory = directory;
		}

		public string Em()
		{
			return name;
		}

		public bool EY()
		{
			return directory;
		}
	}
}
