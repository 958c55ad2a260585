namespace SharePointDataProvider
{
    /// <summary>
    /// A document's place: the site URL (w), the library (u) and the path in the library (y).
    /// </summary>
    internal class SiteLocation
    {
        public string w;
        public string u;
        public string y;

        public SiteLocation()
        {
        }

        public SiteLocation(string siteUrl, string library, string path)
        {
            w = siteUrl;
            u = library;
            y = path;
        }
    }
}
