using System.Globalization;
using EvdeFen.Sql;

namespace DevOpsConnector
{
    /// <summary>
    /// Message lookup and errors of the statements and query rewriters: returns its key (the
    /// message text as the code writes it), with the arguments put in; one copy for EvdeFen and
    /// DevOpsConnector.
    /// </summary>
    public static class ExceptionFactory2
    {
        public static string Format(string key, object[] args)
        {
            return args == null || args.Length == 0 ? key : string.Format(CultureInfo.InvariantCulture, key, args);
        }

        public static string Translate(string key)
        {
            return key;
        }

        /// <summary>An error with its code and its message, the arguments put in.</summary>
        public static DataAccessException a(string code, string message, object[] args)
        {
            return new DataAccessException(code, message == null ? null : Format(message, args));
        }
    }
}
