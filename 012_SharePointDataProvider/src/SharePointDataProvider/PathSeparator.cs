namespace SharePointDataProvider
{
    /// <summary>
    /// The separator of local paths.
    /// </summary>
    internal static class PathSeparator
    {
        public static string h()
        {
            return System.IO.Path.DirectorySeparatorChar.ToString();
        }
    }
}
