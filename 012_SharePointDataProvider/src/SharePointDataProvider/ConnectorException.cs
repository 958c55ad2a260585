using System.Data.Common;

namespace SharePointDataProvider
{
    /// <summary>
    /// An error of the source or of the provider, with its code ("500", "300"...).
    /// </summary>
    internal class ConnectorException : DbException
    {
        private readonly string code;

        public ConnectorException(string code, string message) : base(message)
        {
            this.code = code;
        }

        public ConnectorException(string code, string message, System.Exception inner) : base(message, inner)
        {
            this.code = code;
        }

        public string GetCode()
        {
            return code;
        }
    }
}
