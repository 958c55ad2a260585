using System;

namespace ProviderMetadata
{
    /// <summary>
    /// The engine's DataAccessException under the name this part's files use: an error with the
    /// code of the step that failed.
    /// </summary>
    internal class DataAccessException : EvdeFen.Sql.DataAccessException
    {
        public DataAccessException(string code, string message) : base(code, message)
        {
        }

        public DataAccessException(string code, string message, Exception innerException) : base(code, message, innerException)
        {
        }
    }
}
