using System;

namespace SharePointConnector
{
    /// <summary>
    /// The fault the part's client components raise inside (a code and a message); their public
    /// proxies hand it on as a ConnectionException.
    /// </summary>
    internal class CryptoException : Exception
    {
        public CryptoException(string message) : this(0, message)
        {
        }

        public CryptoException(int code, string message) : base(message)
        {
            Code = code;
        }

        public int Code { get; private set; }
    }
}
