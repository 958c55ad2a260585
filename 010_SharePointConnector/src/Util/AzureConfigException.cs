using System;

namespace SharePointConnector
{
    /// <summary>
    /// A fault of the storage layer: a setting or address it cannot use, or a failed file call.
    /// </summary>
    internal class AzureConfigException : RSSBus.RSBException
    {
        public AzureConfigException(string message) : base("storage", message)
        {
        }

        public AzureConfigException(Exception inner) : base("storage", inner == null ? "" : inner.Message, inner)
        {
        }

        public AzureConfigException(string message, Exception inner) : base("storage", message, inner)
        {
        }
    }
}
