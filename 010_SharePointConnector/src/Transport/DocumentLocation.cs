namespace SharePointConnector
{
	/// <summary>
	/// DocumentLocation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class DocumentLocation
	{
		public DocumentLocation(string arg0, string arg1, string arg2)
		{
			SiteUrl = arg0;
			Library = arg1;
			Path = arg2;
		}

		public string Library;

		public string Path;

		public string SiteUrl;
		public DocumentLocation()
		{
		}
	}
}
