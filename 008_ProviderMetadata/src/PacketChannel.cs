using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// The socket to the server: connects, sends packets, hands out the stream of packets
    /// received and switches to TLS when asked. It also keeps the firewall and SSH settings of the
    /// connection.
    /// </summary>
    internal class PacketChannel
    {
        private string host;
        private int port;
        private TcpClient client;
        private Stream stream;
        private PacketStream2 reader;
        private readonly ChannelContext context = new ChannelContext();
        private IDataConnection connection;
        private SqlLogger logger;
        private DataAccessException lastError;
        private string sessionOption;
        private string sslMode = "NONE";
        private string sslServerCert = "*";
        private X509Certificate2 sslClientCert;
        private SslProtocols sslProtocols = SslProtocols.None;
        private int timeout = 30;
        private bool useIPv6;
        private string firewallServer;
        private int firewallPort;
        private int firewallType;
        private string firewallUser;
        private string firewallPassword;
        private bool useSsh;
        private string sshClientCert;
        private int sshClientCertType;
        private string sshClientCertPassword;
        private string sshPassword;
        private string sshUser;
        private string sshAuthMode;
        private SshCallbacks sshClient;

        public PacketChannel(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        internal Stream GetStream()
        {
            if (stream == null)
                throw new DataAccessException("Connection", "The connection is not open.");
            return stream;
        }

        /// <summary>Sets the session option of the engine connection.</summary>
        public void D(string option) { sessionOption = option; }

        public void k(IDataConnection value) { connection = value; }

        public void ks(string value) { host = value; }

        public void kk(int value) { port = value; }

        /// <summary>Sets the connect timeout in seconds.</summary>
        public void kJ(int seconds) { timeout = seconds; }

        public void g(SqlLogger value) { logger = value; }

        /// <summary>Applies a name=value setting of the channel.</summary>
        public void h(string setting)
        {
            if (StringUtil.EX(setting, "UseIPv6=true"))
                useIPv6 = true;
        }

        /// <summary>The TLS mode: EXPLICIT switches after the SSL request, NONE never.</summary>
        public void kn(string mode) { sslMode = mode; }

        /// <summary>The server certificate accepted: * for any, else its thumbprint or subject.</summary>
        public void O(string value) { sslServerCert = value; }

        /// <summary>The TLS client certificate.</summary>
        public void V(int certType, string cert, string password, string subject)
        {
            if (StringUtil.R(cert))
                sslClientCert = new X509Certificate2(cert, password);
        }

        /// <summary>The TLS protocols allowed (SslProtocols flags).</summary>
        public void P(int protocols) { sslProtocols = (SslProtocols)protocols; }

        public void kW(string value) { firewallServer = value; }
        public void ki(int value) { firewallPort = value; }
        public void ka(int value) { firewallType = value; }
        public void kc(string value) { firewallUser = value; }
        public void ke(string value) { firewallPassword = value; }

        public void n(bool value) { useSsh = value; }
        public void c(string value) { sshClientCert = value; }
        public void a(int value) { sshClientCertType = value; }
        public void t(string value) { sshClientCertPassword = value; }
        public void L(string value) { sshPassword = value; }
        public void V(string value) { sshUser = value; }
        public void R(string value) { sshAuthMode = value; }

        public void I(int certType, string cert, string password, string subject)
        {
            sshClientCert = cert;
            sshClientCertType = certType;
            sshClientCertPassword = password;
        }

        /// <summary>Connects (true) or closes (false) the socket.</summary>
        public void kf(bool open)
        {
            if (!open)
            {
                Disconnect();
                return;
            }
            if (client != null)
                return;
            if (useSsh || !StringUtil.BH(firewallServer))
                throw new DataAccessException("Connection", "SSH tunnels and firewalls are not supported by this channel.");
            try
            {
                client = new TcpClient(useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork);
                client.NoDelay = true;
                IAsyncResult pending = client.BeginConnect(host, port, null, null);
                if (!pending.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30)))
                {
                    client.Close();
                    client = null;
                    throw new DataAccessException("Connection", "Timeout connecting to " + host + ":" + port + ".");
                }
                client.EndConnect(pending);
                stream = client.GetStream();
                reader = new PacketStream2(this);
            }
            catch (SocketException e)
            {
                Disconnect();
                lastError = new DataAccessException("Connection", e.Message, e);
                throw lastError;
            }
        }

        /// <summary>Starts the packet stream of the open socket.</summary>
        public void E()
        {
            if (reader == null && stream != null)
                reader = new PacketStream2(this);
        }

        /// <summary>True while the socket is open.</summary>
        public bool g()
        {
            return client != null && client.Connected;
        }

        /// <summary>Sets the SSH client of a wrapped connection (WrappedConnection) that the socket goes through.</summary>
        public void W(SshCallbacks client)
        {
            sshClient = client;
        }

        /// <summary>The stream of packets received.</summary>
        public PacketStream2 W()
        {
            return reader;
        }

        /// <summary>Sends a packet and returns the stream its reply comes on.</summary>
        public PacketStream2 t(byte[] packet, bool flush)
        {
            Stream output = GetStream();
            if (packet[3] == 0)
            {
                context.CommandSent();
                reader.CommandSent();
            }
            output.Write(packet, 0, packet.Length);
            if (flush)
                output.Flush();
            return reader;
        }

        /// <summary>Switches the socket to TLS, after the SSL request packet.</summary>
        public void V()
        {
            SslStream ssl = new SslStream(GetStream(), false, ValidateServerCertificate);
            X509CertificateCollection clientCerts = new X509CertificateCollection();
            if (sslClientCert != null)
                clientCerts.Add(sslClientCert);
            SslProtocols protocols = sslProtocols == SslProtocols.None ? (SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls) : sslProtocols;
            ssl.AuthenticateAsClient(host, clientCerts, protocols, false);
            stream = ssl;
        }

        private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            if (errors == SslPolicyErrors.None || sslServerCert == "*")
                return true;
            if (certificate == null || StringUtil.BH(sslServerCert))
                return false;
            X509Certificate2 cert = new X509Certificate2(certificate);
            return StringUtil.EX(cert.Thumbprint, sslServerCert.Replace(":", "").Replace(" ", "")) || StringUtil.EX(cert.Subject, sslServerCert);
        }

        /// <summary>What the channel keeps about the statement in flight.</summary>
        public ChannelContext m()
        {
            return context;
        }

        /// <summary>The last connection error, or null.</summary>
        public DataAccessException Y()
        {
            return lastError;
        }

        private void Disconnect()
        {
            try
            {
                if (stream != null)
                    stream.Close();
                if (client != null)
                    client.Close();
            }
            catch (Exception)
            {
            }
            stream = null;
            client = null;
            reader = null;
        }
    }
}
