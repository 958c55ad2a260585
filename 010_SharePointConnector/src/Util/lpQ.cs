namespace SharePointConnector
{
	/// <summary>
	/// lpQ: one entry of an FTP listing: its name (Em) and whether it is a directory (EY).
	/// </summary>
	internal class lpQ
	{
		private readonly string name;
		private readonly bool directory;

		public lpQ(string name, bool directory)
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
