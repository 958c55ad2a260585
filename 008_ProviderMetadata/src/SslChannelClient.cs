namespace ProviderMetadata
{
    /// <summary>
    /// TLS inside an SSH channel: its settings are kept; starting the handshake (t()) and
    /// sending refuse, as the SSH channel under it cannot be opened here.
    /// </summary>
    internal class SslChannelClient
    {
        private readonly ISslChannelCallbacks events;
        private readonly object owner;
        private readonly System.Collections.Generic.List<string> settings = new System.Collections.Generic.List<string>();
        private bool client;
        private int enabledProtocols;
        private string acceptedCertificate;

        public SslChannelClient(ISslChannelCallbacks events, object owner)
        {
            this.events = events;
            this.owner = owner;
        }

        public void t(bool isClient) { client = isClient; }

        public void Y(int protocols) { enabledProtocols = protocols; }

        public void a(string certificate) { acceptedCertificate = certificate; }

        /// <summary>
        /// Settings pile up in call order. A repeated setting is added again rather than replaced.
        /// </summary>
        public void E(string setting) { settings.Add(setting); }

        /// <summary>
        /// Only the proxy server is recorded, as a setting. The auth scheme, user and password are
        /// not kept.
        /// </summary>
        public void O(int authScheme, string server, string user, string password)
        {
            settings.Add("ProxyServer=" + server);
        }

        /// <summary>
        /// Throws whatever t(bool) set, so the client or server side never matters here.
        /// </summary>
        public void t()
        {
            throw Refused();
        }

        public void a(byte[] buffer, int offset, int count, int kind)
        {
            throw Refused();
        }

        public void b(byte[] buffer, int offset, int count)
        {
            throw Refused();
        }

        private static DataAccessException Refused()
        {
            return new DataAccessException("SSL", "TLS through an SSH channel is not available.");
        }
    }
}
