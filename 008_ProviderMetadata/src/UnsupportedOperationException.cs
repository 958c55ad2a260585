using System;

namespace ProviderMetadata
{
    /// <summary>
    /// An operation the database behind a data access does not take.
    /// </summary>
    internal class UnsupportedOperationException : NotSupportedException
    {
        public UnsupportedOperationException(string message) : base(message)
        {
        }
    }
}
