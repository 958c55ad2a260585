using System;

namespace ProviderMetadata
{
    /// <summary>
    /// An error that the data source itself reported: the system tables pass it on as it is.
    /// </summary>
    internal class ApiException : DataAccessException
    {
        public ApiException(string code, string message) : base(code, message)
        {
        }

        public ApiException(string code, string message, Exception innerException) : base(code, message, innerException)
        {
        }
    }
}
