namespace SalesforceConnector
{
    /// <summary>
    /// Builds the errors the operations throw from a code, a message format and its arguments.
    /// </summary>
    internal static class ErrorFactory2
    {
        public static ApiException L(string code, string format, params object[] args)
        {
            return new ApiException(code, args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public static ApiException CreateException(string code, string format, params object[] args)
        {
            return L(code, format, args);
        }
    }
}
