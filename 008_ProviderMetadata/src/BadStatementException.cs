namespace ProviderMetadata
{
    /// <summary>
    /// The server refused the statement (error 1053, server shutdown in progress).
    /// </summary>
    internal class BadStatementException : DataAccessException
    {
        public BadStatementException(string code, string message) : base(code, message)
        {
        }
    }
}
