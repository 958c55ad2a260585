using System;

namespace SalesforceConnector
{
    /// <summary>
    /// An error reported by the service or found in a request, with its error code.
    /// </summary>
    internal class ApiException : Exception
    {
        private readonly string code;

        public ApiException(string code, string message) : base(message)
        {
            this.code = code;
        }

        public ApiException(string code, string message, Exception inner) : base(message, inner)
        {
            this.code = code;
        }

        public ApiException(string code, string format, params object[] args) : base(string.Format(format, args))
        {
            this.code = code;
        }

        public string GetCode() { return code; }
    }
}
