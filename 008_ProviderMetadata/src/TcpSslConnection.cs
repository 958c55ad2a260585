/*
 * Wraps a NativeSocket built with this instance, adding logging and routing of received bytes. The
 * constructor sets socket options, host, port and IPv6 use from the host text. The setters mostly
 * forward to single socket members, while the server certificate, user and connection name are
 * kept in fields for OnServerAuthentication. OnDataIn passes received data to the data sink if
 * set, else to the data handler, and stores failures there for GetLastError; OnDisconnected also
 * notifies the owner set through SetOwner.
 */
namespace ProviderMetadata {
    using System;
    
    internal sealed class TcpSslConnection : ConnectionBase2, IConnectionCallbacks {
        private string serverCertificate;

        private string userName;

        private int bufferSize;

        private int bufferOffset;

        private IDataSink dataSink;

        private IDataHandler dataHandler;

        private string logPrefix;

        private string connectionName;

        private ConnectionBase2 owner;

        private readonly NativeSocket socket;

        /// <summary>
        /// Written only by OnDataIn when the sink or handler throws; each failure overwrites the
        /// previous one.
        /// </summary>
        private DataAccessException lastError;
        private EvdeFen.Sql.ILogger logger = null;
        public TcpSslConnection(string host, int port) {
            this.socket = new NativeSocket(this);
            this.socket.A(@"MaxLineLength=65536");
            this.socket.A(@"InBufferSize=0x40000");
            if (((host != null) 
                        && (host.IndexOf(@":") > -1))) {
                this.socket.A(@"UseIPv6=true");
            }
            else {
                this.socket.A(@"UseIPv6=false");
            }
            this.socket.A(@"SSLIncludeCertChain=1");
            // S, abd, x and B get starting values here; SetBlocking, SetHostName, SetLocalPort and
            // SetPortString later call the same members and replace them.
            this.socket.S(false);
            this.socket.abd(host);
            this.socket.x(port);
            this.socket.B(@"NONE");
            this.bufferSize = 40960;
            this.bufferOffset = 0;
            // Log lines carry "ClientPort" until SetConnectionName supplies a name.
            this.logPrefix = @"ClientPort";
        }
        
        public void SetOwner(ConnectionBase2 connection) {
            this.owner = connection;
        }
        
        public string ReadSetting(string setting) {
            // Passes the setting to the socket's single-string A overload and returns its result
            // unchanged.
            string result = this.socket.A(setting);
            return result;
        }
        
        public void SetBlocking(bool blocking) {
            this.socket.S(blocking);
        }
        
        public void SetIdleTimeout(int timeout) {
            // 0 is ignored, so Y is never called with it.
            if (!((timeout == 0))) {
                this.socket.Y(timeout);
            }
        }
        
        public void SetProxy(int authScheme, string server, string user, string password) {
            this.socket.m(authScheme, server, user, password);
        }
        
        public void LoadServerCertificate(string certificate) {
            // The raw text is stored first, so OnServerAuthentication sees it even if this method
            // later throws. Failures in q, r and the SSLServerCACerts setting are only logged, so
            // SetLogger must run first for them to show; only StringUtil.a and the trailer check
            // can throw out of here.
            this.serverCertificate = certificate;
            bool flag = false;
            string encodedCertSSLServerCACerts = null;
            
            // q is tried only when StringUtil.R returns true for the text; success sets flag,
            // which skips the r call further down.
            if (StringUtil.R(certificate)) {
                try {
                    this.socket.q(certificate);
                    flag = true;
                }
                catch (Exception ex) {
                    if ((this.logger != null)) {
                        this.logger.Log(4, "SSLServerCert File", StringUtil.ExceptionMessage(ex), "TCP", "");
                    }
                }
            }
            try {
                encodedCertSSLServerCACerts = StringUtil.a(certificate, false);
            }
            catch (Exception) {
                throw;
            }
            if ((StringUtil.BH(encodedCertSSLServerCACerts) == false)) {
                // A "-----BEGIN" with no "-----END" after it is rejected, while text without
                // "-----BEGIN" passes unchecked; the trailer search starts 5 characters past the
                // header's start.
                int num = encodedCertSSLServerCACerts.IndexOf("-----BEGIN");
                if ((num != -1)) {
                    int num2 = encodedCertSSLServerCACerts.IndexOf("-----END", (num + 5));
                    if ((num2 == -1)) {
                        throw new Exception("Invalid certificate, could not find trailer after -----BEGIN");
                    }
                }
            }
            if ((flag == false)) {
                try {
                    this.socket.r(9, encodedCertSSLServerCACerts, "", "*");
                }
                catch (Exception ex) {
                    if ((this.logger != null)) {
                        this.logger.Log(4, "SSLServerCert Encoded", StringUtil.ExceptionMessage(ex), "TCP", "");
                    }
                }
            }
            try {
                // The encoded form is always set as SSLServerCACerts, whichever of q or r ran
                // above.
                this.socket.A((@"SSLServerCACerts=" + encodedCertSSLServerCACerts));
            }
            catch (Exception ex) {
                if ((this.logger != null)) {
                    this.logger.Log(4, "SSLServerCACert", StringUtil.ExceptionMessage(ex), "TCP", "");
                }
            }
        }
        
        public void SetLogger(EvdeFen.Sql.ILogger value) {
            this.logger = value;
        }
        
        public void SetUserName(string name) {
            this.userName = name;
        }
        
        public void SetConnectionName(string name) {
            if ((name != null)) {
                this.connectionName = name;
                this.logPrefix = @"[Connection: " + name + @"]";
            }
        }
        
        public void SetDataSink(IDataSink sink) {
            this.dataSink = sink;
        }
        
        public void SetDataHandler(IDataHandler handler) {
            this.dataHandler = handler;
        }
        
        public void SendBytesFromArray(byte[] data) {
            SendBytes(data, 0, data.Length);
        }
        
        public void SetPortString(string value) {
            this.socket.B(value);
        }
        
        public void SetPassword(string password) {
            this.socket.j(password);
        }
        
        public void SetPort(int port) {
            // SetPort goes to E, whereas the constructor's port argument and SetLocalPort go to x.
            this.socket.E(port);
        }
        
        public void SendLine(string line) {
            this.socket.r(line);
        }
        
        public void SetTerminator(string terminator) {
            this.socket.k(terminator);
        }
        
        public void SetTimeoutSeconds(int seconds) {
            this.socket.c(seconds);
        }
        
        public bool HasPendingData() {
            bool result = this.socket.Q();
            return result;
        }
        
        public void SetCompression(bool enabled) {
            this.socket.t(enabled);
        }
        
        public void Reset() {
            this.socket.L();
        }
        
        public int GetBytesAvailable() {
            int result = this.socket.N();
            return result;
        }
        
        public void FlushOutput() {
            this.socket.u();
        }
        
        public void SignalWaiters() {
            // PulseAll throws unless the caller holds the monitor, hence the lock on socket; every
            // thread waiting on that object is woken.
            lock (this.socket) {
                System.Threading.Monitor.PulseAll(this.socket);
            }
        }
        
        public void SetHostName(string host) {
            this.socket.abd(host);
        }
        
        public void SetLocalPort(int port) {
            this.socket.x(port);
        }
        
        public void StartDataReceive() {
            this.socket.y();
        }
        
        public void OpenLocalListener() {
        }
        
        public int GetPendingCount() {
            int result = this.socket.abd();
            return result;
        }
        
        public void Close() {
            this.socket.Dispose();
        }
        
        public string GetServerBanner() {
            string result = this.socket.o();
            return result;
        }
        
        public DataAccessException GetLastError() {
            DataAccessException result = this.lastError;
            return result;
        }
        
        public void SendBytes(byte[] buffer, int offset, int count) {
            // A null buffer or zero count returns before any logging or socket call. "Send End."
            // is logged only after socket.I returns, so an exception leaves a begin line without
            // an end line.
            if (((buffer == null) 
                        || (count == 0))) {
                return;
            }
            if ((this.logger != null)) {
                this.logger.Log(3, this.logPrefix, (@"Send Begin - Length: " + count), "TCP", "SENT");
                this.logger.Log(5, this.logPrefix, buffer, offset, count, "TCP", "SENT");
            }
            this.socket.I(buffer, offset, count);
            if ((this.logger != null)) {
                this.logger.Log(3, this.logPrefix, @"Send End.", "TCP", "SENT");
            }
        }
        
        /// <summary>
        /// Connection events are only logged; with no logger set they have no effect.
        /// </summary>
        public void OnConnected(int code, string description) {
            if ((this.logger != null)) {
                this.logger.Log(2, this.logPrefix, ((@"Connected (" + code 
                                + (@" - " + (description + @")")))), "TCP", "RECEIVE");
            }
        }
        
        public void OnServerAuthentication(byte[] certEncoded, string subject, string issuer, string status, bool[] accept) {
            // CertificateValidator.D is consulted only when accept[0] is still false. It receives
            // the connection name, Bo of the stored certificate and the user name, so those
            // setters must run before this callback fires. Any exception is logged and leaves
            // accept[0] unchanged.
            if ((accept[0] == false)) {
                try {
                    accept[0] = CertificateValidator.D(this.connectionName, StringUtil.Bo(this.serverCertificate), this.userName, certEncoded, accept[0]);
                }
                catch (Exception ex) {
                    if ((this.logger != null)) {
                        this.logger.Log(0, this.logPrefix, ExceptionFormatter.GetMessage(ex), "TCP", "");
                    }
                }
            }
            // Details are logged after the decision, so Accept shows the final value.
            if ((this.logger != null)) {
                this.logger.Log(2, this.logPrefix, @"SSLServerAuthentication", "TCP", "");
                this.logger.Log(3, this.logPrefix, @"CertEncoded: ", "TCP", "");
                this.logger.Log(3, this.logPrefix, certEncoded, "TCP", "");
                this.logger.Log(3, this.logPrefix, (@"Subject: " + subject), "TCP", "");
                this.logger.Log(3, this.logPrefix, (@"Issuer: " + issuer), "TCP", "");
                this.logger.Log(3, this.logPrefix, (@"Status: " + status), "TCP", "");
                this.logger.Log(3, this.logPrefix, (@"Accept: " 
                                + (accept[0] ? @"true" : @"false")), "TCP", "");
            }
        }
        
        public void OnDataIn(byte[] data, bool endOfLine) {
            if ((data == null)) {
                return;
            }
            // With a data handler set, the logged length comes from socket.A() rather than
            // data.Length, and that same call supplies the count passed to the handler below;
            // otherwise the whole array length is logged.
            int length = data.Length;
            if ((this.dataHandler != null)) {
                length = this.socket.A();
            }
            if ((this.logger != null)) {
                this.logger.Log(3, this.logPrefix, (@"DataIn, Length: " + length), "TCP", "RECEIVE");
                this.logger.Log(5, this.logPrefix, data, 0, length, "TCP", "RECEIVE");
            }
            // The sink takes priority, so when it is set the handler is never called. Exceptions
            // from either are logged and kept as lastError: a DataAccessException as is, and any
            // other wrapped in one with its message.
            if ((this.dataSink != null)) {
                try {
                    this.dataSink.r(data);
                }
                catch (Exception ex) {
                    if ((this.logger != null)) {
                        this.logger.Log(0, this.logPrefix, ErrorFormatter.S(ex), "TCP", "RECEIVE");
                    }
                    if ((ex is DataAccessException)) {
                        this.lastError = ((DataAccessException)(ex));
                    }
                    else {
                        this.lastError = new DataAccessException(null, StringUtil.ExceptionMessage(ex), ex);
                    }
                }
                return;
            }
            if ((this.dataHandler == null)) {
                return;
            }
            try {
                this.dataHandler.Cj(data, 0, this.socket.A());
            }
            catch (Exception ex) {
                if ((this.logger != null)) {
                    this.logger.Log(0, this.logPrefix, ErrorFormatter.S(ex), "TCP", "RECEIVE");
                }
                if ((ex is DataAccessException)) {
                    this.lastError = ((DataAccessException)(ex));
                }
                else {
                    this.lastError = new DataAccessException(null, StringUtil.ExceptionMessage(ex), ex);
                }
            }
        }
        
        public void OnConnectionStatus(string eventName, int code, string description) {
            if ((this.logger != null)) {
                this.logger.Log(2, this.logPrefix, ((@"ConnectionStatus: " + (eventName 
                                + (@" (" + (code 
                                + (@" - " + (description + @")"))))))), "TCP", "");
            }
        }
        
        public void OnDisconnected(int code, string description) {
            try {
                // The owner is notified before the disconnect is logged; an exception from its y
                // call is logged and does not stop the log line.
                if ((this.owner != null)) {
                    this.owner.y(code, description);
                }
            }
            catch (Exception ex) {
                if ((this.logger != null)) {
                    this.logger.Log(0, this.logPrefix, ErrorFormatter.S(ex), "TCP", "");
                }
            }
            if ((this.logger != null)) {
                this.logger.Log(2, this.logPrefix, ((@"Disconnected (" + code 
                                + (@" - " + (description + @")")))), "TCP", "");
            }
        }
        
        public void OnSocketError(int code, string description) {
            if ((this.logger != null)) {
                this.logger.Log(0, this.logPrefix, ((@"Socket Error (" + code 
                                + (@" - " + (description + @")")))), "TCP", "");
            }
        }
        
        public void OnReadyToSend() {
        }
        
        public void OnSslStatus(string message) {
            if ((this.logger != null)) {
                this.logger.Log(3, this.logPrefix, (@"SSLStatus: " + message), "TCP", "");
            }
        }
    }
}
