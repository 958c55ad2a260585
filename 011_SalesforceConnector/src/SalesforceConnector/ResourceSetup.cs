namespace SalesforceConnector
{
    /// <summary>
    /// The language messages are given in, and message formatting. Messages are the English text
    /// the callers pass; there is no message table.
    /// </summary>
    internal static class ResourceSetup
    {
        /// <summary>The language set by Initialize.</summary>
        public static string c = "en";

        public static void Initialize(string language) { c = language; }

        /// <summary>The message formatted with its arguments.</summary>
        public static string p(BaseMessages messages, string key, object[] args)
        {
            return args == null || args.Length == 0 ? key : string.Format(key, args);
        }
    }
}
