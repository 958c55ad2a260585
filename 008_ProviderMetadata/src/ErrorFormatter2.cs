using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// Message formatting of the cache databases' data accesses.
    /// </summary>
    internal static class ErrorFormatter2
    {
        /// <summary>The format with its {n} places filled.</summary>
        internal static string E(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>The error of the named provider with the formatted message.</summary>
        internal static DataAccessException S(string provider, string format, object[] args)
        {
            return new DataAccessException(provider, E(format, args));
        }
    }
}
