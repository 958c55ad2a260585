namespace ProviderMetadata
{
    /// <summary>
    /// Errors by message key: g makes the error of a code with a message, E is the key of the
    /// message about a URL that is neither http:// nor https://. The message table is not
    /// carried, so a key stands for its message.
    /// </summary>
    internal static class ErrorFactory
    {
        internal static readonly string E = "E";

        internal static DataAccessException g(string code, string message)
        {
            return new DataAccessException(code, message);
        }
    }
}
