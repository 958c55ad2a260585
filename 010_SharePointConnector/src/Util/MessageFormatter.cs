namespace SharePointConnector
{
    /// <summary>
    /// Formats the ADO.NET classes' own messages (through ErrorCatalog).
    /// </summary>
    internal static class MessageFormatter
    {
        public static string Format(string message, object[] args)
        {
            return ErrorCatalog.FormatMessage(message, args);
        }
    }
}
