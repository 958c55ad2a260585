namespace SharePointConnector
{
    /// <summary>
    /// Hands out the log file for a path.
    /// </summary>
    internal static class LogManager
    {
        public static LogFile GetSafeLog(string path)
        {
            return new LogFile(path, 5);
        }

        public static LogFile h(string path)
        {
            return GetSafeLog(path);
        }
    }
}
