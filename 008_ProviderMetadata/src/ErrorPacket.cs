namespace ProviderMetadata
{
    /// <summary>
    /// An ERR packet: the error code, the SQL state and the message.
    /// </summary>
    internal class ErrorPacket
    {
        internal int code;
        internal string sqlState;
        internal string message;

        /// <summary>The error code.</summary>
        public int L() { return code; }

        /// <summary>The SQL state.</summary>
        public string E() { return sqlState; }

        /// <summary>The message.</summary>
        public string Y() { return message; }

        /// <summary>The message with the error code.</summary>
        public string c() { return "[" + code + "] " + message; }
    }
}
