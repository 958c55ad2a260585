using System;
using System.Globalization;

namespace SharePointDataProvider
{
    /// <summary>
    /// Makes the provider's exceptions from a code and a message with {0}, {1}... filled in.
    /// </summary>
    internal static class ExceptionFactory
    {
        /// <summary>The code of a failed validation.</summary>
        public static readonly string d = "ValidationException";

        public static ConnectorException Create(object code, string message, params object[] args)
        {
            return new ConnectorException(Convert.ToString(code, CultureInfo.InvariantCulture), FormatMessage(message, args));
        }

        public static ConnectorException Create(object code, string message, Exception inner)
        {
            return new ConnectorException(Convert.ToString(code, CultureInfo.InvariantCulture), message, inner);
        }

        /// <summary>The message with {0}, {1}... filled in.</summary>
        public static string FormatMessage(string message, params object[] args)
        {
            return args == null || args.Length == 0 ? message : string.Format(CultureInfo.InvariantCulture, message, args);
        }
    }
}
