namespace SharePointDataProvider
{
    /// <summary>
    /// Messages and exceptions of the statement layer.
    /// </summary>
    internal static class ErrorMessages
    {
        /// <summary>The message with {0}, {1}... filled in.</summary>
        public static string A(string message, params object[] args)
        {
            return ExceptionFactory.FormatMessage(message, args);
        }

        public static ConnectorException B(string code, string message, params object[] args)
        {
            return ExceptionFactory.Create(code, message, args);
        }
    }
}
