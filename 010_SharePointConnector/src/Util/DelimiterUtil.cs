namespace SharePointConnector
{
	/// <summary>
	/// Turns element paths into column names.
	/// </summary>
	internal static class DelimiterUtil
	{
		/// <summary>The path ("a/b/c") as a column name, its steps joined by the delimiter ("a.b.c").</summary>
		public static string t(string arg0, char arg1)
		{
			return arg0 == null ? null : arg0.Trim('/').Replace('/', arg1);
		}
	}
}
