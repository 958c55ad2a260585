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
			if (StringUtil.IsNullOrEmpty(path))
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

		/// <summary>The response's Content-Type; a reader that does not look at it ignores it.</summary>
		public virtual void q(string arg0)
		{
		}

		/// <summary>The step that names the elements of an array ("$.a[*]"); e leaves it out of document paths.</summary>
		public static string W = "[*]";
	}
}
