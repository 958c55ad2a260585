namespace ProviderMetadata
{
    /// <summary>
    /// The server's initial handshake (protocol 10), as PacketUtil.P reads it.
    /// </summary>
    internal class ServerHandshake
    {
        internal string version;
        internal int capabilities;
        internal int charsetIndex;
        internal int status;
        internal int connectionId;
        internal string authPlugin;
        internal byte[] challenge;

        /// <summary>The connection (thread) id the server gave this session.</summary>
        public int V() { return connectionId; }

        /// <summary>The capability flags.</summary>
        public int R() { return capabilities; }

        /// <summary>The server version text.</summary>
        public string S() { return version; }

        /// <summary>The collation index of the server's character set.</summary>
        public int L() { return charsetIndex; }

        /// <summary>The name of the authentication plugin.</summary>
        public string Y() { return authPlugin; }

        /// <summary>The challenge (scramble) bytes.</summary>
        public byte[] c() { return challenge; }
    }
}
