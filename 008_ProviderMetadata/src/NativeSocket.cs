using System;

namespace ProviderMetadata
{
    /// <summary>
    /// The socket engine under TcpSslConnection: settings are kept (A(line) sets "name=value" and
    /// returns the current value of a name), and its firewall and TLS setup are recorded. It does
    /// not open connections here: sending (I, r) and starting to receive (y) refuse.
    /// </summary>
    internal class NativeSocket : IDisposable
    {
        private readonly IConnectionCallbacks events;
        private readonly System.Collections.Generic.Dictionary<string, string> settings = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private bool blocking;
        private string host;
        private int localPort;
        private int remotePort;
        private string firewallType;
        private string password;
        private string terminator;
        private int timeout;
        private int idleTimeout;
        private bool compression;
        private string serverCertificate;
        private int lastLength;

        public NativeSocket(IConnectionCallbacks events)
        {
            this.events = events;
        }

        /// <summary>Sets "name=value", or returns the value of a name given alone.</summary>
        public string A(string line)
        {
            int equals = line.IndexOf('=');
            if (equals < 0)
            {
                string value;
                return settings.TryGetValue(line.Trim(), out value) ? value : "";
            }
            settings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1);
            return "";
        }

        /// <summary>The length of the data last received.</summary>
        public int A()
        {
            return lastLength;
        }

        public void S(bool value) { blocking = value; }

        public void abd(string value) { host = value; }

        public int abd() { return 0; }

        public void x(int value) { localPort = value; }

        public void E(int value) { remotePort = value; }

        public void B(string value) { firewallType = value; }

        public void j(string value) { password = value; }

        public void k(string value) { terminator = value; }

        public void c(int seconds) { timeout = seconds; }

        public void Y(int seconds) { idleTimeout = seconds; }

        public void t(bool value) { compression = value; }

        /// <summary>Sets the proxy the socket goes through.</summary>
        public void m(int authScheme, string server, string user, string proxyPassword)
        {
            settings["FirewallType"] = authScheme.ToString();
            settings["FirewallServer"] = server;
            settings["FirewallUser"] = user;
            settings["FirewallPassword"] = proxyPassword;
        }

        /// <summary>Takes the server certificate to trust (PEM text or a file).</summary>
        public void q(string certificate)
        {
            serverCertificate = certificate;
        }

        /// <summary>Takes the certificate to trust from a store of the given type.</summary>
        public void r(int storeType, string store, string storePassword, string subject)
        {
            serverCertificate = store;
        }

        public bool Q() { return false; }

        public int N() { return 0; }

        public void L() { lastLength = 0; }

        public void u() { }

        public string o() { return null; }

        public void r(string line)
        {
            throw Refused();
        }

        public void I(byte[] buffer, int offset, int count)
        {
            throw Refused();
        }

        public void y()
        {
            throw Refused();
        }

        public void Dispose()
        {
        }

        private static DataAccessException Refused()
        {
            return new DataAccessException("TCP", "Connections through this socket engine are not available.");
        }
    }
}
