using System;

namespace SharePointDataProvider
{
    /// <summary>
    /// A batch or bulk operation failed.
    /// </summary>
    internal class BatchException : ConnectorException
    {
        public BatchException(string message) : base("500", message)
        {
        }

        public BatchException(Exception inner) : base("500", inner.Message, inner)
        {
        }
    }
}
