namespace SharePointConnector
{
	/// <summary>
	/// JSON and XML path names: a JSONPath as the readers' document path (e), and the members the
	/// readers and parsers build on (compile-level where no job runs through them).
	/// </summary>
	internal class NameUtilities
	{
		/// <summary>
		/// A JSONPath ("$.a.b", "$.a[*]") as the document path the JSON readers use ("/json/a/b");
		/// a path that already starts with "/" is kept, a bare name is taken under "/json".
		/// </summary>
		public static string e(string path)
		{
			if (StringUtil.xw(path))
			{
				return path;
			}
			string p = path.Trim();
			if (p.StartsWith("/"))
			{
				return p.TrimEnd('/');
			}
			return DocumentFactory.ToXPath(p.StartsWith("$") ? p : "$." + p).TrimEnd('/');
		}

		public void q(string arg0)
		{
			throw new System.NotImplementedException("NameUtilities.q");
		}

		public static string W;
	}
}
