namespace SharePointConnector
{
    /// <summary>
    /// The node id the About link sends; none is derived here.
    /// </summary>
    internal static class VersionInfo
    {
        public static string e()
        {
            return "";
        }
    }
}
