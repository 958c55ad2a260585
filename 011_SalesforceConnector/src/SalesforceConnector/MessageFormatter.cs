namespace SalesforceConnector
{
    /// <summary>
    /// Formats a message with its arguments; the message is the English text the caller gives.
    /// </summary>
    internal static class MessageFormatter
    {
        public static string H(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
