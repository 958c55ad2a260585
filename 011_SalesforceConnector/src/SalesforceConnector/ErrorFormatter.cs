namespace SalesforceConnector
{
    /// <summary>
    /// Errors of the metadata connection, named after the provider.
    /// </summary>
    internal static class ErrorFormatter
    {
        public static ApiException E(string provider, string format, params object[] args)
        {
            return new ApiException(provider, string.Format(format, args));
        }
    }
}
