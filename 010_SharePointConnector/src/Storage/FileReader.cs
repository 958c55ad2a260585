namespace SharePointConnector
{
	/// <summary>
	/// The parts of an address ("scheme://host:port/path?query"): the scheme (g), host (X, l),
	/// port (O, -1 when none is written), path (k) and path with its query (F).
	/// </summary>
	internal class FileReader
	{
		private readonly System.Uri uri;
		private readonly string text;

		public FileReader(string arg0)
		{
			text = arg0;
			uri = new System.Uri(arg0);
		}

		public string g()
		{
			return uri.Scheme;
		}

		public string k()
		{
			return System.Uri.UnescapeDataString(uri.AbsolutePath);
		}

		public int O()
		{
			string authority = text.Substring(text.IndexOf("://") + 3);
			int end = authority.IndexOfAny(new[] { '/', '?', '#' });
			if (end >= 0)
			{
				authority = authority.Substring(0, end);
			}
			return authority.Substring(authority.LastIndexOf('@') + 1).Contains(":") ? uri.Port : -1;
		}

		public string X()
		{
			return uri.Host;
		}

		public string F()
		{
			return uri.PathAndQuery;
		}

		public string l()
		{
			return uri.Host;
		}
	}
}
