using System;

namespace SharePointDataProvider
{
    /// <summary>
    /// An error that goes away when the call is made again (DataAccessProxy retries it).
    /// </summary>
    internal class TransientException : ConnectorException
    {
        public TransientException(string message) : base("500", message)
        {
        }
    }
}
