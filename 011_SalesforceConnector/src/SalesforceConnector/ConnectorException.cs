using System;

namespace SalesforceConnector
{
    /// <summary>
    /// An error in the input of an operation.
    /// </summary>
    internal class ConnectorException : Exception
    {
        public ConnectorException(string message) : base(message)
        {
        }

        public ConnectorException(Exception inner) : base(inner.Message, inner)
        {
        }

        public ConnectorException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
