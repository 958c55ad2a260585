namespace SharePointDataProvider
{
    /// <summary>
    /// The text of a validation error: its code and message.
    /// </summary>
    internal static class ValidationErrorText
    {
        public static string Format(string code, string message)
        {
            return code + ": " + message;
        }
    }
}
