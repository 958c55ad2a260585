using System;

namespace SharePointConnector
{
    /// <summary>
    /// The public form of a client component's fault: the CryptoException (or other fault) it
    /// wraps, with its message and code.
    /// </summary>
    public class ConnectionException : Exception
    {
        public ConnectionException(Exception inner) : base(inner == null ? "" : inner.Message, inner)
        {
            CryptoException crypto = inner as CryptoException;
            Code = crypto == null ? 0 : crypto.Code;
        }

        public int Code { get; private set; }
        public int I()
        {
            return Code;
        }
    }
}
