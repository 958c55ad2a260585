namespace SharePointDataProvider
{
    /// <summary>
    /// The text of a validation error: its code and message.
    /// </summary>
    internal static class wd
    {
        public static string h(string code, string message)
        {
            return code + ": " + message;
        }
    }
}
