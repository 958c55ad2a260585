/*
 * Drives an SshClient and can lay an SSL session over the SSH channel through the nested
 * SshSslChannel. Setters store values in fields or hand them straight to sshClient;
 * OpenLocalListener obtains channelId from hostName and port, and OpenSession passes that channel
 * to the client before starting it. Outgoing bytes go through SendSshBytes, which prefers the SSL
 * channel when one exists; incoming channel data is routed in OnChannelData to the SSL channel,
 * else the data sink, else the data handler. Host-key and server-certificate checks report their
 * verdict through the first element of a bool array.
 */
namespace ProviderMetadata {
    using System;
    
    internal sealed class SshConnection : SshClientBase, IConnectionCallbacks {
        private readonly SshClient sshClient;

        private IDataSink dataSink;

        private IDataHandler dataHandler;

        private EvdeFen.Sql.ILogger logger;

        private string channelId;

        private string logPrefix;

        private string hostName;

        private int port;

        private string fingerprint;

        /// <summary>
        /// lastError is set only by VerifyHostKey on a fingerprint mismatch and is read through
        /// GetSshLastError; nothing here clears it.
        /// </summary>
        private DataAccessException lastError;

        private int proxyAuthScheme;

        private string proxyServer;

        private string proxyUser;

        private string proxyPassword;

        private string serverCertificate;

        /// <summary>
        /// logSslPackets and the proxy, certificate and host fields are read once, when
        /// SshSslChannel is built, so they must be set before the first StartSslChannel call to
        /// take effect.
        /// </summary>
        private bool logSslPackets;

        private SshConnection.SshSslChannel sslChannel;

        /// <summary>
        /// Starting value handed to the SSL client; ReadSshSetting replaces it when given an
        /// SSLEnabledProtocols= setting.
        /// </summary>
        private int sslEnabledProtocols = 4032;
        public SshConnection() {
            this.sshClient = new SshClient(this);
        }
        
        public void ExecuteCommand(string command) {
            this.sshClient.D(command);
        }
        
        public void SetWindowSize(int size) {
            this.sshClient.V(size);
        }
        
        public void SetKeyFile(string keyFile) {
            this.sshClient.Wk(keyFile);
        }
        
        public void SetUser(string user) {
            this.sshClient.O(user);
        }
        
        public void SetFingerprint(string value) {
            this.fingerprint = value;
        }
        
        /// <summary>
        /// Sends the whole array through SendSshBytes, so the same SSL-or-channel choice and
        /// logging apply.
        /// </summary>
        public void WriteBytes(byte[] data) {
            SendSshBytes(data, 0, data.Length);
        }
        
        public void ClearOutput(string value) {
        }
        
        public void SendLine(string line) {
            this.sshClient.R(line);
        }
        
        public void SetPort(int value) {
            this.sshClient.b(value);
        }
        
        public void SetSubsystem(string subsystem) {
            this.sshClient.g(subsystem);
        }
        
        public void SetTerminalType(string terminalType) {
            this.sshClient.c(terminalType);
        }
        
        public void SetTerminalWidth(int width) {
            this.sshClient.W(width);
        }
        
        public bool IsReady() {
            bool result = this.sshClient.J();
            return result;
        }
        
        public void SetCompression(bool enabled) {
            this.sshClient.k(enabled);
        }
        
        public void SetSink(IDataSink sink) {
            this.dataSink = sink;
        }
        
        public void SetDataHandlerRef(IDataHandler handler) {
            this.dataHandler = handler;
        }
        
        public void OpenSession() {
            if ((this.channelId != null)) {
                this.sshClient.Ws(this.channelId);
            }
            this.sshClient.I();
        }
        
        public int GetAvailable() {
            int result = this.sshClient.R();
            return result;
        }
        
        public void FlushPending() {
            this.sshClient.V();
        }
        
        public void SignalSshWaiters() {
            // Monitor.PulseAll throws unless the caller holds the monitor, hence the lock on the
            // same sshClient object; every thread waiting on it is woken.
            lock (this.sshClient) {
                System.Threading.Monitor.PulseAll(this.sshClient);
            }
        }
        
        public void SetSshHostName(string host) {
            this.hostName = host;
        }
        
        public void SetSshLocalPort(int value) {
            this.port = value;
        }
        
        /// <summary>
        /// The channel object is built only once and reused, with Begin called on every call; if
        /// its constructor throws, sslChannel stays null and the next call retries the build.
        /// </summary>
        public void StartSslChannel() {
            if ((this.sslChannel == null)) {
                this.sslChannel = new SshSslChannel(this);
            }
            this.sslChannel.Begin();
        }
        
        public void OpenLocalListener() {
            if ((null == this.channelId)) {
                this.channelId = this.sshClient.Y(this.hostName, this.port, "127.0.0.1", 0);
            }
        }
        
        public int GetPendingSshCount() {
            int result = 0;
            return result;
        }
        
        public void CloseSsh() {
            this.sshClient.Dispose();
        }
        
        public string GetSshBanner() {
            string result = null;
            return result;
        }
        
        public DataAccessException GetSshLastError() {
            DataAccessException result = this.lastError;
            return result;
        }
        
        /// <summary>
        /// With an SSL channel present, bytes go to it and not to sshClient.J here; otherwise they
        /// are sent on channelId, which stays null until OpenLocalListener sets it.
        /// </summary>
        public void SendSshBytes(byte[] buffer, int offset, int count) {
            if ((this.logger != null)) {
                this.logger.Log(3, this.logPrefix, "Send Begin.", "TCP", "SENT");
                this.logger.Log(3, this.logPrefix, (@"Send Data Length: " + count), "TCP", "SENT");
                this.logger.Log(5, this.logPrefix, buffer, offset, count, "TCP", "SENT");
            }
            if ((this.sslChannel != null)) {
                this.sslChannel.SendData(buffer, offset, count);
                return;
            }
            this.sshClient.J(this.channelId, buffer, offset, count);
        }
        
        public string ReadSshSetting(string setting) {
            string result;
            // Any setting containing LogSSLPackets sets the flag, whatever value follows it, and
            // that setting is still passed on to WR below.
            if (((setting != null) 
                        && (setting.IndexOf("LogSSLPackets") != -1))) {
                this.logSslPackets = true;
            }
            // An SSLEnabledProtocols= setting is kept here and never reaches WR. The number is
            // read starting at the prefix's length, so "SSLEnabledProtocols=192" yields 192, and
            // the current value is ToInt's second argument. If ToInt throws DataAccessException
            // the old value stays, and "" is returned either way.
            if (((setting != null) 
                        && (setting.IndexOf("SSLEnabledProtocols=") != -1))) {
                try {
                    this.sslEnabledProtocols = StringUtil.ToInt(StringCutter.SubstringFrom(setting, "SSLEnabledProtocols=".Length), this.sslEnabledProtocols);
                }
                catch (DataAccessException) {
                }
                result = "";
            }
            else {
                result = this.sshClient.WR(setting);
            }
            return result;
        }
        
        public void SetSshBlocking(bool blocking) {
        }
        
        public void SetSshIdleTimeout(int timeout) {
            // 0 is ignored, and WW is not called.
            if ((timeout == 0)) {
                return;
            }
            this.sshClient.WW(timeout);
        }
        
        public void SetSshProxy(int authScheme, string server, string user, string password) {
            this.proxyAuthScheme = authScheme;
            this.proxyServer = server;
            this.proxyUser = user;
            this.proxyPassword = password;
        }
        
        public void SetServerCertificate(string certificate) {
            this.serverCertificate = certificate;
        }
        
        public void ConnectSsh(int authMode, string host, string user, string credential) {
            this.sshClient.x(authMode, host, user, credential);
        }
        
        public void SendText(string text) {
            this.sshClient.J(text);
        }
        
        public void SetSshLogger(EvdeFen.Sql.ILogger value) {
            this.logger = value;
        }
        
        public void SetPassphrase(string passphrase) {
        }
        
        public void SetSshConnectionName(string name) {
            // A null name leaves logPrefix unchanged, and logPrefix is null until a name is set.
            if ((name != null)) {
                this.logPrefix = @"[Connection: " + name + @"]";
            }
        }
        
        /// <summary>
        /// Connection events are only logged; with no logger set they have no effect.
        /// </summary>
        public void OnSshConnected(int code, string description) {
            if ((this.logger != null)) {
                this.logger.Log(2, this.logPrefix, ((@"Connected (" + code 
                                + (@" - " + (description + @")")))), "TCP", "");
            }
        }
        
        public void OnSshConnectionStatus(string eventName, int code, string description) {
            if ((this.logger != null)) {
                this.logger.Log(2, this.logPrefix, ((@"ConnectionStatus: " + (eventName 
                                + (@" (" + (code 
                                + (@" - " + (description + @")"))))))), "TCP", "");
            }
        }
        
        public void OnSshDisconnected(int code, string description) {
            if ((this.logger != null)) {
                this.logger.Log(2, this.logPrefix, ((@"Disconnected (" + code 
                                + (@" - " + (description + @")")))), "TCP", "");
            }
        }
        
        public void OnSshSocketError(int code, string description) {
            if ((this.logger != null)) {
                this.logger.Log(0, this.logPrefix, ((@"Socket Error (" + code 
                                + (@" - " + (description + @")")))), "TCP", "");
            }
        }
        
        public void OnSshError(int code, string channel, string message) {
            if ((this.logger != null)) {
                this.logger.Log(4, this.logPrefix, message, "TCP", "");
            }
        }
        
        public void OnChannelClosed(string channel) {
            if ((this.logger != null)) {
                this.logger.Log(3, this.logPrefix, (@"SSHChannelClosed: " + channel), "TCP", "");
            }
        }
        
        /// <summary>
        /// Binds an SslChannelClient to one SshConnection and reads that owner's fields directly;
        /// the client receives this object for both of its constructor arguments. All configuration
        /// happens in the constructor, from the owner's values at that moment.
        /// </summary>
        private sealed class SshSslChannel : ISslChannelCallbacks {
            private readonly SslChannelClient sslClient;

            private SshConnection owner;
            public SshSslChannel(SshConnection connection) {
                this.owner = connection;
                this.sslClient = new SslChannelClient(this, this);
                this.sslClient.t(true);
                this.sslClient.Y(connection.sslEnabledProtocols);
                this.sslClient.a("*");
                // Settings are passed to E as name=value strings; LogSSLPackets is added only when
                // ReadSshSetting saw that text earlier.
                this.sslClient.E((@"HostName=" + connection.hostName));
                this.sslClient.E(@"SSLIncludeCertChain=True");
                this.sslClient.E(@"ReuseSSLSession=False");
                if (connection.logSslPackets) {
                    this.sslClient.E(@"LogSSLPackets=True");
                }
                // Proxy details go to O only when BH is false for the proxy server; otherwise the
                // other three proxy fields are ignored.
                if ((StringUtil.BH(connection.proxyServer) == false)) {
                    this.sslClient.O(connection.proxyAuthScheme, connection.proxyServer, connection.proxyUser, connection.proxyPassword);
                }
                if ((StringUtil.BH(connection.serverCertificate) == false)) {
                    // A DataAccessException from Bo or E is rethrown inside a plain Exception with
                    // a null message, so StartSslChannel fails and sslChannel is left unset.
                    try {
                        this.sslClient.E((@"SSLServerCACerts=" + StringUtil.Bo(connection.serverCertificate)));
                    }
                    catch (DataAccessException ex) {
                        throw new Exception(null, ex);
                    }
                }
            }
            
            public void Begin() {
                this.sslClient.t();
            }
            
            public void SendData(byte[] buffer, int offset, int count) {
                this.sslClient.a(buffer, offset, count, 1);
            }
            
            public void SendChannelData(byte[] buffer, int offset, int count) {
                this.sslClient.b(buffer, offset, count);
            }
            
            public void OnChannelInput(byte[] buffer, int offset, int count) {
                if ((this.owner.logger != null)) {
                    this.owner.logger.Log(4, this.owner.logPrefix, (@"Length: " + count), "TCP", "RECEIVE");
                    this.owner.logger.Log(4, this.owner.logPrefix, (@"SSHChannelData:[" 
                                    + (this.owner.channelId + "]")), "TCP", "RECEIVE");
                    this.owner.logger.Log(5, this.owner.logPrefix, buffer, offset, count, "TCP", "RECEIVE");
                }
                // Handler exceptions are logged and swallowed here, so they do not reach this
                // method's caller.
                try {
                    this.owner.dataHandler.Cj(buffer, offset, count);
                }
                catch (Exception ex) {
                    if ((this.owner.logger != null)) {
                        this.owner.logger.Log(4, this.owner.logPrefix, (@"SSHChannelData," + StringUtil.ExceptionMessage(ex)), "TCP", "RECEIVE");
                    }
                }
            }
            
            public void OnTlsError(int code, string description) {
                if ((this.owner.logger != null)) {
                    this.owner.logger.Log(0, this.owner.logPrefix, ((@"SSL|Tls error with code " + code 
                                    + (@", " + description))), "TCP", "RECEIVE");
                }
            }
            
            public void OnCertificateCheck(byte[] certEncoded, string subject, string issuer, string status, bool[] accept) {
            }
            
            public void OnHandshakeStart() {
            }
            
            public void OnDecryptedData(byte[] buffer, int offset, int count) {
                // A fresh array of exactly count bytes is handed with buffer and offset to
                // ArrayCopier.P, then sent through sshClient.O on the owner's channelId, so no
                // offset or count travels with it.
                byte[] data = new byte[count];
                ArrayCopier.P(buffer, offset, data, 0, count);
                this.owner.sshClient.O(this.owner.channelId, data);
            }
            
            public void OnHandshakeEnd() {
            }
            
            public void VerifyServerCertificate(byte[] certEncoded, string subject, string issuer, string status, bool[] accept) {
                try {
                    // The validator is consulted only when accept[0] is still false; a
                    // DataAccessException is logged and leaves accept[0] as it was.
                    if ((accept[0] == false)) {
                        accept[0] = CertificateValidator.V(StringUtil.Bo(this.owner.serverCertificate), null, certEncoded, accept[0]);
                    }
                }
                catch (DataAccessException ex) {
                    if ((this.owner.logger != null)) {
                        this.owner.logger.Log(0, this.owner.logPrefix, ExceptionFormatter.GetMessage(ex), "TCP", "RECEIVE");
                    }
                }
                // Certificate details are logged after the decision, so the Accept line shows the
                // final value.
                if ((this.owner.logger != null)) {
                    this.owner.logger.Log(2, this.owner.logPrefix, @"SSLServerAuthentication", "TCP", "RECEIVE");
                    if ((StringUtil.BH(this.owner.serverCertificate) == false)) {
                        this.owner.logger.Log(3, this.owner.logPrefix, (@"User Authorized SSL Cert: [" 
                                        + (this.owner.serverCertificate + @"]")), "TCP", "RECEIVE");
                    }
                    this.owner.logger.Log(3, (@"Server Cert: [" 
                                    + (StringUtil.Jo(certEncoded) + @"]")), "RECEIVE");
                    this.owner.logger.Log(3, (@"Subject: " + subject), "RECEIVE");
                    this.owner.logger.Log(3, (@"Issuer: " + issuer), "RECEIVE");
                    this.owner.logger.Log(3, (@"Status: " + status), "RECEIVE");
                    this.owner.logger.Log(3, (@"Accept: " 
                                    + (accept[0] ? "true" : "false")), "RECEIVE");
                }
            }
            
            public void OnTlsStatus(string message) {
                if ((this.owner.logger != null)) {
                    this.owner.logger.Log(3, (@"fireSSLStatus:" + message), "");
                }
            }
        }
        
        public void OnChannelEof(string channel) {
            if ((this.logger != null)) {
                this.logger.Log(3, this.logPrefix, (@"SSHChannelEOF:" + channel), "TCP", "");
            }
        }
        
        public void OnChannelData(string channel, byte[] data) {
            // Per-chunk logging is skipped when an SSL channel exists, and the nested class's
            // OnChannelInput has logging of its own; a null data array is logged with length 0.
            if (((this.logger != null) 
                        && (this.sslChannel == null))) {
                this.logger.Log(4, this.logPrefix, (@"SSHChannelData:[" 
                                + (channel + "]")), "TCP", "RECEIVE");
                this.logger.Log(4, this.logPrefix, (@"Length: " 
                                + (((data == null) 
                                    ? 0 : data.Length))), "TCP", "RECEIVE");
                this.logger.Log(5, this.logPrefix, data, "TCP", "RECEIVE");
            }
            // Exactly one destination receives each chunk, in order of priority: SSL channel, then
            // dataSink, then dataHandler; with none set the data is dropped after logging.
            // Exceptions from the sink or handler are logged but not stored in lastError.
            if ((this.sslChannel != null)) {
                this.sslChannel.SendChannelData(data, 0, data.Length);
                return;
            }
            if ((this.dataSink != null)) {
                try {
                    this.dataSink.r(data);
                }
                catch (Exception ex) {
                    if ((this.logger != null)) {
                        this.logger.Log(4, this.logPrefix, (@"SSHChannelData," + StringUtil.ExceptionMessage(ex)), "TCP", "RECEIVE");
                    }
                }
                return;
            }
            if ((this.dataHandler == null)) {
                return;
            }
            try {
                this.dataHandler.Cj(data, 0, data.Length);
            }
            catch (Exception ex) {
                if ((this.logger != null)) {
                    this.logger.Log(4, this.logPrefix, (@"SSHChannelData," + StringUtil.ExceptionMessage(ex)), "TCP", "RECEIVE");
                }
            }
        }
        
        public void OnSshStatus(string message) {
            if ((this.logger != null)) {
                this.logger.Log(3, this.logPrefix, (@"SSHStatus: " + message), "TCP", "");
            }
        }
        
        public void OnChannelOpened(string channel) {
            if ((this.logger != null)) {
                this.logger.Log(3, this.logPrefix, (@"SSHChannelOpened:" + channel), "TCP", "");
            }
        }
        
        public void OnKeyboardPrompt(string prompt, string echo, byte[] response, bool[] cancel) {
        }
        
        public void OnBanner(string banner) {
        }
        
        public void OnPasswordPrompt(string prompt, string echo, byte[] response, bool[] cancel) {
        }
        
        public void OnHostKeyRequest(string host, string algorithm, byte[] key) {
        }
        
        public void OnAuthMethods(string[] methods) {
        }
        
        public void OnAuthRequest(string user, string service, string method, string[] parameters, bool accept) {
        }
        
        public void VerifyHostKey(byte[] hostKey, string serverFingerprint, string algorithm, string certificateSubject, string certificateIssuer, string status, bool[] accept) {
            // A null or empty fingerprint accepts any host key. When EX is true for "*" and the
            // fingerprint, the key is accepted without looking at the server's value. When EX is
            // false for the fingerprint and serverFingerprint, lastError gets an SshException
            // naming the server's fingerprint and the key is rejected.
            if (((this.fingerprint != null) 
                        && (this.fingerprint.Length > 0))) {
                if ((StringUtil.EX(@"*", this.fingerprint) == true)) {
                    accept[0] = true;
                    return;
                }
                else {
                    if ((StringUtil.EX(this.fingerprint, serverFingerprint) == false)) {
                        this.lastError = new SshException("SSHFingerprintCert", StringUtil.Wc("The sever’s host key does not match the RSA2 key fingerprint configured in the connection. The fingerprint of the key from the server is: <{0}>. Please set the fingerprint connection property appropriately to connect.", serverFingerprint));
                        accept[0] = false;
                        return;
                    }
                }
            }
            accept[0] = true;
        }
    }
}
