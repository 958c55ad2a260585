namespace SharePointDataProvider
{
    /// <summary>
    /// Messages of the ADO.NET layer.
    /// </summary>
    internal static class MessageResources
    {
        public static string A(string message, params object[] args)
        {
            return ExceptionFactory.FormatMessage(message, args);
        }
    }
}
