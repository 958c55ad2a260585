using System;

namespace ProviderMetadata
{
    /// <summary>
    /// A failed connection test, or another setup error, passed on with its cause.
    /// </summary>
    internal class TestConnectionException : Exception
    {
        public TestConnectionException(string message) : base(message)
        {
        }

        public TestConnectionException(Exception innerException) : base(innerException.Message, innerException)
        {
        }
    }
}
