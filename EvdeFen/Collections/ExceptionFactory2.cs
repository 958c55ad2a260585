using System.Globalization;

namespace DevOpsConnector
{
    /// <summary>
    /// Message lookup of the statements moved here from DevOpsConnector: returns its key (the
    /// message text as the code writes it), with the arguments put in. Internal, so
    /// DevOpsConnector keeps its own.
    /// </summary>
    internal static class ExceptionFactory2
    {
        public static string Format(string key, object[] args)
        {
            return args == null || args.Length == 0 ? key : string.Format(CultureInfo.InvariantCulture, key, args);
        }

        public static string Translate(string key)
        {
            return key;
        }
    }
}
