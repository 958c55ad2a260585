namespace SharePointConnector
{
	/// <summary>
	/// ResponseItem: one entry of a file-share listing: its name (F), its modified time (g, not
	/// given by the listing) and its type (P: 0 a file, 1 a directory).
	/// </summary>
	internal class ResponseItem
	{
		private readonly string name;
		private readonly int type;

		public ResponseItem(string name, int type)
		{
			this.name = name;
			this.type = type;
		}

		public string F()
		{
			return name;
		}

		public string g()
		{
			return null;
		}

		public int P()
		{
			return type;
		}
	}
}
