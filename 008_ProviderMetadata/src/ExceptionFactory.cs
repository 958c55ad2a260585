using System.Globalization;

namespace ProviderMetadata
{
    /// <summary>
    /// Makes the part's errors: k a DataAccessException with a formatted message, W the message.
    /// </summary>
    internal static class ExceptionFactory
    {
        internal static DataAccessException k(string code, string format, object[] args)
        {
            return new DataAccessException(code, W(format, args));
        }

        internal static string W(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}
