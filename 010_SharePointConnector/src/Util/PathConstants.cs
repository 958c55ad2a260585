namespace SharePointConnector
{
	/// <summary>
	/// PathConstants: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class PathConstants
	{
		/// <summary>An XPath in the form the XML readers compare: leading "/", no trailing "/".</summary>
		public static string e(string xpath, bool rooted)
		{
			if (StringUtil.IsNullOrEmpty(xpath))
			{
				return xpath;
			}
			string p = xpath.Trim().TrimEnd('/');
			return rooted && !p.StartsWith("/") ? "/" + p : p;
		}

		public static string f;
	}
}
