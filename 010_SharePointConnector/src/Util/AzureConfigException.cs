using System;

namespace SharePointConnector
{
    /// <summary>
    /// A fault of the storage layer: a setting or address it cannot use, or a failed file call.
    /// </summary>
    internal class AzureConfigException : Exception
    {
        public AzureConfigException(string message) : base(message)
        {
        }

        public AzureConfigException(Exception inner) : base(inner == null ? "" : inner.Message, inner)
        {
        }

        public AzureConfigException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
