/*
 * Sets up one MySQL client connection and opens it. The constructor takes a proxy and session
 * option from the supplied IDataConnection and calls Configure, which resets most settings and
 * builds a new ProtocolSession, PacketChannel and SqlLogger. ApplyConnectionOption can then
 * override single settings by name. ApplySessionSettings pushes them into the channel and runs a
 * fixed chain: OpenSocket, PerformHandshake (greeting, optional SSL switch, login, then one of the
 * Authenticate* methods), ConfigureCharacterSet, LoadServerVariables, ApplyServerTimeouts,
 * InitializeContext and, when a schema is set, UseDatabase. Stored-routine parameter lists are
 * parsed from SHOW CREATE output and cached per table, and Close sends a last packet and drops the
 * session.
 */
using System;
using System.Runtime.CompilerServices;

namespace ProviderMetadata
{
    // This is the high level internal connection to the MySQL database.

    internal class MySqlConnection : ConnectionBase
    {

		/// <summary>
		/// The caller's connection. It is read for properties such as Verbosity, authscheme,
		/// ServerTimeZone and SSLEnabledProtocols, and it is handed to the channel in Configure.
		/// </summary>
		private EvdeFen.Sql.IDataConnection mConnection;


        /// <summary>
        /// Per-connection protocol state, created in Configure and set to null by Close. After
        /// Close, any member that dereferences it throws NullReferenceException.
        /// </summary>
        private ProtocolSession connectionState;

        /// <summary>
        /// The channel created in Configure for host and port. Every handshake, authentication and
        /// close packet in this class passes through it.
        /// </summary>
        private PacketChannel mSession;

        private int port;
        private bool useSSL;
        private bool useSSH;
        private bool convertZeroDatetime;
        private bool convertDateTimeToGmt;
        private int maxPacketSize;
        private string sslClientCert;
        private string sslClientCertPassword;
        private string sslClientCertSubject;
        private int sslClientCertType;
        private string sslServerCert;
        private string sshAuthMode;
        private string sshClientCert;
        private string sshClientCertPassword;
        private string sshClientCertSubject;
        private int sshClientCertType;
        private int firewallPort;
        private int firewallType;
        private int commandTimeout;
        /// <summary>
        /// Routine parameter lists that have already been parsed, searched linearly by
        /// GetCachedProcedure. Nothing in this class removes entries; only Configure replaces the
        /// whole list.
        /// </summary>
        private CachedList<ParameterBinder> storeProcsCache;
        /// <summary>
        /// Charset index taken from the server greeting in PerformHandshake. ConfigureCharacterSet
        /// uses it when no characterset option was given.
        /// </summary>
        private int serverCharsetIndex;
        private SqlLogger mLog;

        private ProxyClient proxyClient;
        private int ntlmVersion;
        private int serverMajor;
        private int serverMinor;
        private int serverBuild;
        private int serverVersionNumber;
        private ParameterBuilder host = new ParameterBuilder();

        private ParameterBuilder schema = new ParameterBuilder();

        private ParameterBuilder userid = new ParameterBuilder();

        private ParameterBuilder password = new ParameterBuilder();

        private ParameterBuilder characterSet = new ParameterBuilder();

        private ParameterBuilder firewallServerName = new ParameterBuilder();

        private ParameterBuilder firewallUserName = new ParameterBuilder();

        private ParameterBuilder firewallPassword = new ParameterBuilder();

        /// <summary>
        /// Byte limit handed to the channel as the very last step of ApplySessionSettings. The
        /// max_bytes_in_flight option sets it in units of 1024*1024 bytes.
        /// </summary>
        private int maxInFlight = ProtocolLimits.daf;

        /// <summary>
        /// -1 means no SET is sent. ApplyServerTimeouts only emits a statement for a positive
        /// value.
        /// </summary>
        private int serverTimeoutForNetReadWrite = -1;


        /// <summary>
        /// Same convention as serverTimeoutForNetReadWrite: stays at -1 unless the wait_timeout
        /// option sets it, and only a positive value is sent to the server.
        /// </summary>
        private int serverTimeoutForWait = -1;

        private ParameterBuilder integratedSecurityUser = new ParameterBuilder();

        private ParameterBuilder domain = new ParameterBuilder();

        private bool sessionFlag = false;

        private bool useCompression = false;

        /// <summary>
        /// Stays null until ParseServerVersion first runs. Once it is non-null, serverMajor,
        /// serverMinor and serverBuild are treated as filled and the parse is not repeated.
        /// </summary>
        private string serverVersionText = null;

        /// <summary>
        /// Stores aConn, selects the proxy client and session option, then calls Configure. Any
        /// ApplyConnectionOption call must come after construction, because Configure overwrites
        /// those settings.
        /// </summary>
        public MySqlConnection(EvdeFen.Sql.IDataConnection aConn, string aServer, int aPort, string dbName, string aUserID, string pwd, bool useSsh, string anSshClientCert, int anSshClientCertType, string anSshClientCertPassword, string anSshPassword, string anSshUser)
        {
            
            string value = "0";

			mConnection= aConn;

			// The proxy and session option come from the extended connection, either directly or
			// wrapped inside WrappedConnection. Otherwise a new proxy client is created. The session option stays
			// "0" when the wrapped connection is not extended.
			if (mConnection is ExtendedConnection)
			{
				proxyClient = ((ExtendedConnection)mConnection).CQ();
				value = ((ExtendedConnection)mConnection).YQ();
			}
			else if (mConnection is WrappedConnection)
			{
				EvdeFen.Sql.IDataConnection drive=((WrappedConnection)mConnection).x();
                if (drive is ExtendedConnection)
                {
                    proxyClient = ((ExtendedConnection)drive).CQ();
                    value = ((ExtendedConnection)drive).YQ();
                }
            }
			else {
				// Only a connection that is neither ExtendedConnection nor WrappedConnection gets
				// a fresh proxy client. A WrappedConnection whose inner connection is not extended
				// leaves proxyClient null, so GetProxyClient then returns null.
				proxyClient = ProxyClient.v.n();
				proxyClient.fL(ProxyClient.v.P());
			}
            
			Configure(aServer, aPort, dbName, aUserID, pwd, useSsh, anSshClientCert, anSshClientCertType, anSshClientCertPassword, anSshPassword, anSshUser, value);
        }

		/// <summary>
		/// Runs the first constructor in full and then stores aUseCompression. In this class the
		/// flag is only reported by GetUseCompression.
		/// </summary>
		public MySqlConnection(EvdeFen.Sql.IDataConnection aConn, string aServer, int aPort, string dbName, string aUserID, string pwd, bool useSsh, string anSshClientCert, int anSshClientCertType, string anSshClientCertPassword, string anSshPassword, string anSshUser, bool aUseCompression) : this(aConn, aServer, aPort, dbName, aUserID, pwd, useSsh, anSshClientCert, anSshClientCertType, anSshClientCertPassword, anSshPassword, anSshUser) 
        { 
             useCompression = aUseCompression;
		}

        /// <summary>
        /// Resets settings to defaults and rebuilds the session objects. Calling it again discards
        /// earlier ApplyConnectionOption values, the procedure cache, and the previous
        /// ProtocolSession, PacketChannel and SqlLogger. It leaves ntlmVersion, maxInFlight, both
        /// server timeouts, integratedSecurityUser, domain, useCompression and sessionFlag
        /// untouched.
        /// </summary>
        public void Configure(string aServer, int aPort, string dbName, string aUserName, string aPassword, bool useSsh, string anSshClientCert, int anSshClientCertType, string anSshClientCertPassword, string anSshPassword, string anSshUser, string aSessionOption)
        {

            host.c(aServer);

            port = aPort;

            schema.c(dbName);

            userid.c(aUserName);

            password.c(aPassword);

            characterSet.Y();

            convertDateTimeToGmt = false;

            this.useSSL = false;

            maxPacketSize = (int)PacketHelpers.B;

            sslClientCert = null;

            sslClientCertPassword = null;

            sslClientCertSubject = "*";

            // A null type maps to 0, the same code ParseCertificateType returns for USER.
            sslClientCertType = ParseCertificateType(null);

            sslServerCert = "*";

            convertZeroDatetime = false;

            useSSH = false;

            sshAuthMode = null;

            sshClientCert = null;

            sshClientCertPassword = null;

            sshClientCertSubject = "*";

            sshClientCertType = ParseCertificateType(null);

            firewallServerName.Y();

            firewallUserName.Y();

            firewallPassword.Y();

            firewallPort = 0;

            firewallType = 0;

            // Default of 30. ApplySessionSettings also falls back to 30 when the timeout option is
            // zero or negative.
            commandTimeout = 30;

            connectionState = new ProtocolSession();

            connectionState.I(763527);

            connectionState.F(0);

            serverCharsetIndex = 0;

            mLog = new SqlLogger();

            // The channel is built from the host and port set just above. ApplySessionSettings
            // passes both again, so later server and port options still reach it.
            mSession = new PacketChannel(host.m(), port);
            
            mSession.D(aSessionOption);

            WrappedConnection mysqlConn;
            SshCallbacks sshClient;
            ConnectionContext invokable;

            // Only for a WrappedConnection does the channel get the SshCallbacks client, plus the SshCallbackContext context
            // when the inner connection is one.
            if (mConnection is WrappedConnection)
            {
                mysqlConn = (WrappedConnection)mConnection;
                sshClient = new SshCallbacks(mysqlConn, mLog);
                invokable = mysqlConn.x();
                if (invokable is SshCallbackContext)
                {
                    sshClient.J((SshCallbackContext)invokable);
                }
                mSession.W(sshClient);
            }

            mSession.k(mConnection);

            // These SSH values come from the constructor arguments. The SSH* options of
            // ApplyConnectionOption are applied separately, in ApplySessionSettings.
            if (useSsh)
            {
                mSession.n(true);
                mSession.c(anSshClientCert);
                mSession.a(anSshClientCertType);
                mSession.t(anSshClientCertPassword);
                // sshAuthMode was set to null a few lines above, so this test sees null here and
                // never a later SSHAuthMode option.
                if (StringUtil.BH(sshAuthMode) || StringUtil.EX("Password", sshAuthMode))
                {
                    mSession.L(anSshPassword);
                }
                mSession.V(anSshUser);
                // Verbosity is parsed with a default of 1, so a missing or non-numeric value does
                // not turn on SSH packet logging; only a value of 5 or more does.
                if (ParseInt(mConnection.GetConnectionProperty("Verbosity"), 1) >= 5)
                {
                    mSession.h("LogSSHPackets=true");
                }
            }

            // Each Configure call starts with an empty routine cache.
            storeProcsCache = new CachedList<ParameterBinder>();

        }

        internal ProtocolSession GetSession()
        {
            return connectionState;
        }

        public ProxyClient GetProxyClient()
        {
            return proxyClient;
        }

		/// <summary>
		/// Returns the schema from Configure or from the database option. UseDatabase does not
		/// change this field.
		/// </summary>
		public string GetDatabaseName()
        {
            return schema.m();
        }

        /// <summary>
        /// Tests aSettingName against each known option in turn with str.D and changes only the
        /// first branch that matches. Unknown names are ignored without error. Numeric options
        /// parsed by ParseInt fall back to the default given in each call: for example, port "abc"
        /// gives 3306 and timeout "x" gives 30. Most values take effect only when
        /// ApplySessionSettings runs afterwards.
        /// </summary>
        public void ApplyConnectionOption(string aSettingName, string aSettingValue)
        {
            ParameterBuilder str = new ParameterBuilder();
            str.c(aSettingName);
            if (str.D("characterset"))
            {
                characterSet.c(aSettingValue);
            }
            else if (str.D("ZeroDatesToNull"))
            {
                convertZeroDatetime = StringUtil.ParseBoolean(aSettingValue, false);
            }
            else if (str.D("SSLClientCert"))
            {
                sslClientCert = aSettingValue;
            }
            else if (str.D("SSLClientCertPassword"))
            {
                sslClientCertPassword = aSettingValue;
            }
            else if (str.D("SSLClientCertSubject"))
            {
                sslClientCertSubject = aSettingValue;
            }
            else if (str.D("SSLClientCertType"))
            {
                sslClientCertType = ParseCertificateType(aSettingValue);
            }
            else if (str.D("SSLServerCert"))
            {
                sslServerCert = aSettingValue;
            }
            else if (str.D("SSHAuthMode"))
            {
                sshAuthMode = aSettingValue;
            }
            else if (str.D("SSHClientCert"))
            {
                sshClientCert = aSettingValue;
            }
            else if (str.D("SSHClientCertPassword"))
            {
                sshClientCertPassword = aSettingValue;
            }
            else if (str.D("SSHClientCertSubject"))
            {
                sshClientCertSubject = aSettingValue;
            }
            else if (str.D("SSHClientCertType"))
            {
                sshClientCertType = ParseCertificateType(aSettingValue);
            }
            else if (str.D("firewallserver"))
            {
                firewallServerName.c(aSettingValue);
            }
            else if (str.D("firewalluser"))
            {
                firewallUserName.c(aSettingValue);
            }
            else if (str.D("firewallpassword"))
            {
                firewallPassword.c(aSettingValue);
            }
            else if (str.D("firewallport"))
            {
                firewallPort = ParseInt(aSettingValue, 0);
            }
            else if (str.D("firewalltype"))
            {
                // Any firewall type other than the four recognised ones maps to 0, the same as
                // none.
                ParameterBuilder text = new ParameterBuilder();
                text.c(aSettingValue);
                if (text.D("none"))
                {
                    firewallType = 0;
                }
                else if (text.D("tunnel"))
                {
                    firewallType = 1;
                }
                else if (text.D("socks4"))
                {
                    firewallType = 2;
                }
                else if (text.D("socks5"))
                {
                    firewallType = 3;
                }
                else
                {
                    firewallType = 0;
                }
            }
            else if (str.D("timeout"))
            {
                commandTimeout = ParseInt(aSettingValue, 30);
            }
            else if (str.D("max_bytes_in_flight"))
            {
                // The number is multiplied by 1024*1024: "64" gives 67,108,864, and a non-numeric
                // value uses 384, which gives 402,653,184.
                maxInFlight = ParseInt(aSettingValue, 384) * 1024 * 1024;
            }
            else if (str.D("net_write_timeout"))
            {
                serverTimeoutForNetReadWrite = ParseInt(aSettingValue, 60);
            }
            else if (str.D("wait_timeout"))
            {
                serverTimeoutForWait = ParseInt(aSettingValue, 28800);
            }
            else if (str.D("logfile"))
            {
                // logfile, verbosity and maxlogfilesize act on the current mLog. A later Configure
                // call replaces that logger and loses these settings.
                mLog.AppendLength(aSettingValue);
            }
            else if (str.D("verbosity"))
            {
                mLog.SetLevel(ParseInt(aSettingValue, 0));
            }
            else if (str.D("maxlogfilesize"))
            {
                mLog.SetPath(aSettingValue);
            }
            else if (str.D("user"))
            {
                userid.c(aSettingValue);
            }
            else if (str.D("password"))
            {
                password.c(aSettingValue);
            }
            else if (str.D("database"))
            {
                schema.c(aSettingValue);
            }
            else if (str.D("port"))
            {
                port = ParseInt(aSettingValue, 3306);
            }
            else if (str.D("useSSL"))
            {
                useSSL = StringUtil.ParseBoolean(aSettingValue, false);
            }
            else if (str.D("useSSH"))
            {
                useSSH = StringUtil.ParseBoolean(aSettingValue, false);
            }
            else if (str.D("server"))
            {
                host.c(aSettingValue);
            }
            else if (str.D("IntegratedSecurity"))
            {
                // Only a value that parses as true is rejected. false or an unparseable value is
                // accepted and changes nothing.
                if (StringUtil.ParseBoolean(aSettingValue, false))
                {
                    throw ExceptionFactory.k("", "The option '{0}' is not supported.", new object[] { "IntegratedSecurity" });
                }
            }
            else if (str.D("IntegratedUser"))
            {
                integratedSecurityUser.c(aSettingValue);
            }
            else if (str.D("Domain"))
            {
                domain.c(aSettingValue);
            }
            else if (str.D("NTLMVersion"))
            {
                // Unlike the other numeric options, this one is read with StringUtil.ToInt and a
                // default of 1. The result is used only by the Windows authentication path in
                // PerformHandshake.
                ntlmVersion = StringUtil.ToInt(aSettingValue, 1);
            }
            else if (str.D("convertdatetimetogmt"))
            {
                convertDateTimeToGmt = StringUtil.ParseBoolean(aSettingValue, false);
            }
        }

		/// <summary>
		/// Applies the collected settings to the channel, then connects. The calls from OpenSocket
		/// on must keep their order: the handshake needs the open socket, ConfigureCharacterSet
		/// needs serverCharsetIndex from the greeting, and InitializeContext and
		/// ResolveServerTimeZone query connectionState by the variable names that
		/// LoadServerVariables has passed to it.
		/// </summary>
		public void ApplySessionSettings()
        {
            connectionState.U(StringUtil.ParseBoolean(mConnection.GetConnectionProperty("AllowUserVariables"), false));

            connectionState.m(StringUtil.ParseBoolean(mConnection.GetConnectionProperty("RewriteBatchedStatements"), true));

            // flag starts as useSSL and is forced to true by a client certificate. It then selects
            // EXPLICIT mode, sets capability bit 2048, and tells PerformHandshake to send the SSL
            // request.
            bool flag = useSSL;

            PacketChannel mediaPlayer = connectionState.E();

            // The channel from Configure is attached only when connectionState has none. A
            // repeated call keeps the channel that is already attached.
            if (mediaPlayer == null)
            {
                connectionState.V(mSession);
            }
            string serverValue = host.m();

            // Any colon in the server value turns on IPv6: "::1" does, but so does a value such as
            // "db:3307".
            if (serverValue != null && serverValue.IndexOf(":") > -1)
            {
                mSession.h("UseIPv6=true");
            }


            mSession.ks(host.m());
            mSession.kk(port);

            if (mLog.IsEnabled())
            {
                mSession.g(mLog);
            }
            else
            {
                mSession.g(null);
            }
            // A zero or negative commandTimeout is replaced by 30 for the channel, though the
            // field itself keeps its value.
            mSession.kJ(commandTimeout > 0 ? commandTimeout : 30);
            
		  //if USESSL, initialize SSL connection first
		  //with a SSL_Request packet
			if (flag || !StringUtil.BH(sslClientCert)) {
				flag = true;
				mSession.kn("EXPLICIT");
				if (!StringUtil.BH(sslClientCert))
					mSession.V(sslClientCertType, sslClientCert, sslClientCertPassword, sslClientCertSubject);
				mSession.O(sslServerCert);

				// SSLEnabledProtocols is passed on only when it parses to a positive number. A
				// missing or non-numeric value gives 0 and skips the call.
				int xx = StringUtil.ToInt(mConnection.GetConnectionProperty("SSLEnabledProtocols"), 0);
  
				if (xx > 0)
				{
				  mSession.P(xx);
				}
			}
			else
			{
				mSession.kn("NONE");
			}

            // Firewall settings are passed only when a firewall server is set, and credentials
            // only when a firewall user is set as well. A firewall password without a user is
            // never sent.
            if(firewallServerName.I() > 0)
            {
                mSession.kW(firewallServerName.m());
                mSession.ki(firewallPort);
                mSession.ka(firewallType);
                if (firewallUserName.I() > 0)
                {
                    mSession.kc(firewallUserName.m());
                    mSession.ke(firewallPassword.m());
                }
            }

            // The SSL bit is added before the handshake because PerformHandshake writes
            // connectionState.U() into both the SSL request and the login packet.
            if (flag)
            {
                int flags = connectionState.U();
                connectionState.I(flags | 2048);
            }

            if (schema.I() > 0)
            {
                int param = connectionState.U();
                connectionState.I(param | 8);
            }

            if (useSSH)
            {
                // A client key is installed only when a certificate is given and the mode is
                // PUBLIC_KEY. Any non-blank mode is still passed on by itself.
                if (!StringUtil.BH(sshClientCert) && StringUtil.EX("PUBLIC_KEY", sshAuthMode))
                {
                    mSession.I(sshClientCertType, sshClientCert, sshClientCertPassword, sshClientCertSubject);
                }
                if (!StringUtil.BH(sshAuthMode))
                {
                    mSession.R(sshAuthMode);
                }
            }
            // From here the connection is opened. An exception in any step stops the chain, and
            // later steps such as UseDatabase do not run.
            OpenSocket();

            PerformHandshake(flag);

            ConfigureCharacterSet();

            LoadServerVariables();

            ApplyServerTimeouts();

            InitializeContext();

            if (schema.I() > 0)
            {
                UseDatabase(schema.m());
            }

            // The in-flight limit is applied last, after the optional database switch.
            mSession.m().b(maxInFlight);
        }

		/// <summary>
		/// When the attached channel still passes g(), the test IsConnected applies to mSession, a
		/// packet built by PacketUtil.c is sent with sequence 0, and kf(false) follows. A send
		/// failure is logged and swallowed so teardown goes on. Because connectionState becomes
		/// null, a second Close only logs and returns, and later calls such as GetConnectionString
		/// throw NullReferenceException.
		/// </summary>
		public void Close()
        {
            mLog.Log(2, "MySqlClientConnection", "Close");
            if (connectionState == null) return;
            PacketChannel session = connectionState.E();
            if (session != null && session.g())
            {
                try
                {
                    PacketWriter packet = new PacketWriter();
                    PacketUtil.c(packet);
                    SendPacket(session, packet, 0, false);
                }
                catch (System.Exception ex)
                {
                    mLog.Log(0, "Error", ErrorMessageUtil.q(ex));
                }
                session.kf(false);
            }
            connectionState.z();
            connectionState = null;
            mLog.Flush();
        }

        /// <summary>
        /// Every packet this class sends goes through here. The bytes aPacket.D returns for
        /// aSequence are written to the channel, and aFlush is passed on.
        /// </summary>
        private static void SendPacket(PacketChannel aSession, PacketWriter aPacket, byte aSequence, bool aFlush)
        {
            byte[] msg = aPacket.D(aSequence);
            aSession.t(msg, aFlush);
        }

        /// <summary>
        /// Runs SHOW CREATE with the routine type and the backtick-quoted full name, then parses
        /// the parameter list from the third column. aParams is cleared first, so after a failure
        /// it is empty. No row and an empty definition both raise "Unknown store procedure". The
        /// reader is closed on every path.
        /// </summary>
        private void LoadProcedureParameters(EvdeFen.Sql.SqlTable aTable, string aRoutineType, CachedList<StatementParameter> aParams)
        {
            ParameterBuilder query = new ParameterBuilder();
            query.c("SHOW CREATE ");
            query.F(aRoutineType);
            query.F(" ");
            query.F(aTable.GetFullName('`'));
            aParams.Clear();
            SqlStatement2 command = new SqlStatement2();
            command.Initialize(connectionState, query.m(), GetLogger());
            MySqlResultSet reader = new MySqlResultSet(null, this);
            try
            {
                reader.SetTinyIntAsBool(convertZeroDatetime);
                command.Execute(reader);
                if (!reader.Next())
                {
                    throw ExceptionFactory.k("CallSP", "Unknown store procedure '{0}'.", new object[] { aTable.GetFullName() });
                }
                string definition = (string)reader.GetValue(2, 16);
                if (StringUtil.BH(definition))
                {
                    throw ExceptionFactory.k("CallSP", "Unknown store procedure '{0}'.", new object[] { aTable.GetFullName() });
                }
                ParseProcedureSignature(definition, aParams);
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Searches the cache linearly with IsSameTable and returns the first hit. On a hit,
        /// aRoutineType is not looked at, so a cached entry is returned whatever type is asked for.
        /// On a miss the definition is loaded, bound and appended. If loading throws, nothing is
        /// cached and the next call tries again.
        /// </summary>
        public CachedList<StatementParameter> GetCachedProcedure(EvdeFen.Sql.SqlTable aTable, string aRoutineType)
        {
            int cursor = 0;
            while (cursor < storeProcsCache.I())
            {
                ParameterBinder cacheStoreProc = storeProcsCache.E(cursor);
                if (cacheStoreProc.IsSameTable(aTable))
                {
                    return cacheStoreProc.GetParameters();
                }
                cursor++;
            }
            CachedList<StatementParameter> list = new CachedList<StatementParameter>();
            ParameterBinder storeProc = new ParameterBinder();
            LoadProcedureParameters(aTable, aRoutineType, list);
            storeProc.Bind(aTable, list);
            storeProcsCache.Add(storeProc);
            // The binder appended just above is the last element of the cache.
            return storeProcsCache.E(storeProcsCache.I() - 1).GetParameters();
        }

        public bool GetConvertZeroDates()
        {
            return convertZeroDatetime;
        }

        public bool GetConvertDateTimeToGmt()
        {
            return convertDateTimeToGmt;
        }

        public void SetSessionFlag(bool enable)
        {
            sessionFlag = enable;
        }

        public bool GetSessionFlag()
        {
            return sessionFlag;
        }

        public bool GetUseCompression()
        {
            return useCompression;
        }

        /// <summary>
        /// Returns the same connectionState.W() value that ParseServerVersion and
        /// AuthenticateCachingSha2Password parse as the server version text.
        /// </summary>
        public string GetConnectionString()
        {
            return connectionState.W();
        }

        /// <summary>
        /// Compares against the cached version parts, parsing them on first use. The comparison is
        /// strictly greater: equal versions give false.
        /// </summary>
        public bool IsServerNewerThan(int major, int minor, int build)
        {
            ParseServerVersion();
            // For server 8.0.30: (8,0,20) gives true; (8,0,30) gives false; (5,7,0) gives true,
            // because 8 > 5 decides before minor and build are considered.
            return major == serverMajor ? minor == serverMinor ? serverBuild > build : serverMinor > minor : serverMajor > major;
        }

        public DataAccessException GetErrorInfo()
        {
            return mSession.Y();
        }

		internal EvdeFen.Sql.IDataConnection GetDataConnection()
        {
            return mConnection;
        }

        internal SqlLogger GetLoggerIfEnabled()
        {
            if (mLog.IsEnabled())
            {
                return mLog;
            }
            return null;
        }

        /// <summary>
        /// Any tokenizer error is rethrown as a DataAccessException tagged "CallSP". Only the
        /// message from ErrorMessageUtil.q is kept.
        /// </summary>
        protected internal EvdeFen.Sql.SqlToken NextSqlToken(EvdeFen.Sql.SqlTokenizer aTokenizer)
        {
            try
            {
                return aTokenizer.NextToken();
            }
            catch (System.Exception ex)
            {
                throw new DataAccessException("CallSP", ErrorMessageUtil.q(ex));
            }

        }

        /// <summary>
        /// Walks the tokens of a CREATE PROCEDURE or FUNCTION text and appends one
        /// StatementParameter per declared parameter. Example: "CREATE PROCEDURE p(IN a INT, OUT b
        /// DECIMAL(10,2) UNSIGNED)" gives a as IN INT with no sizes, and b as OUT DECIMAL,
        /// unsigned, with the counter-0 token 10 and the counter-1 token 2. The second ')' ends the
        /// loop.
        /// </summary>
        protected internal void ParseProcedureSignature(string aProcedure, CachedList<StatementParameter> params_Renamed)
        {
			EvdeFen.Sql.SqlTokenizer tokenizer = new EvdeFen.Sql.SqlTokenizer(aProcedure);
            EvdeFen.Sql.SqlToken token;
            bool found = false;
            while (!tokenizer.EOF())
            {
                token = NextSqlToken(tokenizer);
                // Every token before the first PROCEDURE or FUNCTION is skipped. If neither
                // appears, the method throws.
                if (token.Equals("PROCEDURE") || token.Equals("FUNCTION"))
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
				throw ExceptionFactory.k("CallSP", "No 'PROCEDURE' or 'FUNCTION' defines.", new object[0]);
			}
            found = false;
            while (!tokenizer.EOF())
            {
                token = NextSqlToken(tokenizer);
                if (token.Equals("("))
                {
                    found = true;
                    break;
                }
            }
            // A definition with no '(' after the keyword yields an empty list, not an error.
            if (!found)
            {
                return;
            }
            while (!tokenizer.EOF())
            {
                ParameterBuilder direction = new ParameterBuilder();
                ParameterBuilder paramName = new ParameterBuilder();
                ParameterBuilder paramType = new ParameterBuilder();
                // Each pass reads one parameter: an optional direction, a name, a type, an
                // optional parenthesised size, and an optional SIGNED or UNSIGNED. It then expects
                // ',' or ')'.
                token = NextSqlToken(tokenizer);
                if (token.Equals("IN") || token.Equals("OUT") || token.Equals("INOUT"))
                {
                    direction.c(token.Value);
                    token = NextSqlToken(tokenizer);
                }
                else
                {
                    if (token.Equals(")"))
                    {
                        break;
                    }
                    // A parameter with no IN, OUT or INOUT defaults to IN. A ')' in this position
                    // closes an empty list such as "()".
                    direction.c("IN");
                }
                paramName.c(token.Value);
                token = NextSqlToken(tokenizer);
                paramType.c(token.Value);
                token = NextSqlToken(tokenizer);
                string text = null;
                string numericLength = null;
                string decimalLength = null;
                // Inside the parentheses, counter 0 is the first size token and counter 1 the
                // token after a comma. text and numericLength are set only when paramType passes
                // the D test for VARCHAR or DECIMAL, and decimalLength only for DECIMAL. The loop
                // stops at ')'.
                if (token.Equals("("))
                {
                    int counter = -1;
                    while (!tokenizer.EOF())
                    {
                        counter++;
                        token = NextSqlToken(tokenizer);
                        if (counter == 0)
                        {
                            if (paramType.D("VARCHAR") || paramType.D("DECIMAL"))
                            {
                                text = token.Value;
                                numericLength = text;
                            }
                        }
                        else if (counter == 1)
                        {
                            if (token.Equals(","))
                            {
                                token = NextSqlToken(tokenizer);
                            }
                            if (paramType.D("DECIMAL"))
                            {
                                decimalLength = token.Value;
                            }
                        }
                        if (token.Equals(")"))
                        {
                            break;
                        }
                    }
                    token = NextSqlToken(tokenizer);
                }
                // unsigned defaults to false. SIGNED is consumed only so that the token after it
                // is tested for ')'.
                bool unsigned = false;
                if (token.Equals("UNSIGNED"))
                {
                    unsigned = true;
                    token = NextSqlToken(tokenizer);
                }
                else if (token.Equals("SIGNED"))
                {
                    unsigned = false;
                    token = NextSqlToken(tokenizer);
                }
                params_Renamed.Add(new StatementParameter(paramName.m(), StatementParameter.ParseDirection(direction.m()), paramType.m(), unsigned, text, numericLength, decimalLength));
                // A ')' here ends the list. Otherwise the token, normally ',', is dropped and the
                // next pass reads a new parameter.
                if (token.Equals(")"))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Splits the version text on '.' once and fills major, minor and build from the first
        /// three parts. A part the text lacks leaves its field at its earlier value, which is 0
        /// unless set before. A DataAccessException during parsing is swallowed, but the text stays
        /// cached, so no retry happens.
        /// </summary>
        private void ParseServerVersion()
        {
            if (serverVersionText == null)
            {
                string text2 = connectionState.W();
                serverVersionText = text2;
                try
                {
                    string[] versions = StringUtil.Wm(text2, ".");
                    if (versions.Length >= 1)
                    {
                        serverMajor = StringUtil.ToInt(versions[0], -1);
                    }
                    if (versions.Length >= 2)
                    {
                        serverMinor = StringUtil.ToInt(versions[1], -1);
                    }
                    if (versions.Length >= 3)
                    {
                        serverBuild = StringUtil.ToInt(versions[2], -1);
                    }
                }
                catch (DataAccessException) { }
            }
        }

        /// <summary>
        /// The kf flag set here is the one Close clears with kf(false). E() runs after it.
        /// </summary>
        private void OpenSocket()
        {
            mSession.kf(true);
            mSession.E();
        }

        /// <summary>
        /// Reads the server greeting and stops on an error packet. It records version, charset
        /// index and capability data, sends the SSL request when flag is set, and builds and sends
        /// the login packet. Depending on the reply it then runs one authentication method, and
        /// finally accepts an OK packet or turns an error reply into an exception.
        /// </summary>
        private void PerformHandshake(bool flag)
        {
            mLog.Log(2, "Connection", "Handshake");
            mLog.Log(3, "Handshake", "Start");
            try
            {
                // Sequence number for the next client packet: 1 for the first packet after the
                // greeting, or 2 for the login packet when an SSL request goes first.
                byte packetLen4 = 1;
                PacketStream2 src = mSession.W();
                byte[] startEvent = src.V(false);
                int sourceLen = startEvent.Length;

                mLog.Log(3, "Handshake", "Initial handshake packet is received.");
                // Byte 4 of the greeting set to 255 marks an error packet from the server. Error
                // code 1053 raises BadStatementException and any other code a generic exception,
                // though the catch at the end rewraps both.
                if (startEvent.Length > 5)
                {
                    byte packetLen5 = startEvent[4];
                    if (packetLen5 == 255)
                    {
                        ErrorPacket mpu = PacketHelpers.S(new PacketReader(startEvent), connectionState.g(), ProtocolDefaults.DefaultEncoding);
                        if (mpu.L() == 1053)
                        {
                            throw new BadStatementException("Handshake", mpu.Y());
                        }
                        else
                        {
                            mLog.Log(3, "Handshake", mpu.Y());
                            throw ExceptionFactory.k("Handshake", mpu.Y(), new object[0]);
                        }
                    }
                }
                ServerHandshake handshake = new ServerHandshake();
                PacketUtil.P(startEvent, sourceLen, handshake);

                serverVersionNumber = handshake.V();

                connectionState.F(handshake.R());
                connectionState.t(handshake.S());

                mLog.Log(3, "Handshake", "Server version is " + handshake.S() + ".");

                serverCharsetIndex = handshake.L();

                // The SSL request and mSession.V() come before the login packet, so the
                // credentials that follow are sent over the switched channel.
                if (flag)
                {
                    PacketWriter gz = new PacketWriter();
                    PacketUtil.S(connectionState.U(), maxPacketSize, gz);
                    mLog.Log(3, "Handshake", "SSL request packet is sending.");
                    SendPacket(mSession, gz, packetLen4++, false);
                    mLog.Log(3, "Handshake", "Switching SSL mode.");
                    mSession.V();
                    mLog.Log(3, "Handshake", "SSL Mode ready.");
                }

                string authPluginType = handshake.Y();
                byte[] challenge = handshake.c();
                int authFlags = connectionState.g();

                int flags = connectionState.U();

                PacketWriter cmd = new PacketWriter();
				string json = mConnection.GetConnectionProperty("authscheme");
                // For the three Azure auth schemes, the password is replaced by the
                // oauthaccesstoken property and the user gets "@" plus the part of the host before
                // ".mysql".
                if (StringUtil.EX(json, "AzureAD" ) || StringUtil.EX(json, "AzurePassword") || StringUtil.EX(json, "AzureMSI"))
                {
                    password.c(mConnection.GetConnectionProperty("oauthaccesstoken"));
                    string serverNameSub = host.ToString();
                    // Example: host "mydb.mysql.example" has ".mysql" at index 4, so user "admin"
                    // becomes "admin@mydb". An index of 1 or less, as with "a.mysql.example" or a
                    // host without ".mysql", throws.
                    int connectorServerNameEndIndex = serverNameSub.IndexOf(".mysql");
                    if (connectorServerNameEndIndex > 1)
                    {
                        string serverName = StringCutter.SubstringBetween(serverNameSub, 0, connectorServerNameEndIndex);
                        string userNameSub = userid.ToString();
                        userid.c(userNameSub + "@" + serverName );
                    }
                    else
                    {
                        throw ExceptionFactory.k( "Error", "The Azure MySQL server name invalid.", new object[0]);
                    }
                }
                // The login packet carries userid, password and schema as they stand after the
                // Azure rewrite, and charset 255 through connectionState.D(255).
                PacketUtil.S(authPluginType, challenge, challenge.Length, authFlags, flags, maxPacketSize, userid.m(), password.m(), schema.m(), 255, connectionState.D(255), cmd);
                mLog.Log(3, "Handshake", "Handshake response packet is sending.");
                SendPacket(mSession, cmd, packetLen4, true);

                byte[] answer = mSession.W().V(true);
                // The sequence for the next client packet is the value PacketHelpers.q returns for
                // the reply, plus one.
                packetLen4 = (byte)(PacketHelpers.q(answer) + 1);

                int firstByte = PacketHelpers.D(answer);

                // firstByte 254 starts plugin negotiation. If bit 524288 is missing from either
                // authFlags or flags, the old-password reply with a terminator is sent. Otherwise
                // the plugin name is read after skipping 5 bytes and dispatched below.
                if (firstByte == 254)
                {
                    bool noPluginAuth = (authFlags & flags & 524288) == 0;
                    if (noPluginAuth)
                    {
                        answer = AuthenticateOldPasswordTerminated(password.m(), challenge, packetLen4);
                    }
                    else
                    {
                        PacketReader packetReader = new PacketReader(answer);
                        packetReader.si(5);
                        authPluginType = PacketHelpers.c(packetReader, ProtocolDefaults.DefaultEncoding, 1);

                        // Every plugin except the one compared with PacketHelpers.j reads a new
                        // challenge from the rest of the packet. That plugin keeps the greeting's
                        // challenge and never uses it.
                        if (!StringUtil.EX(PacketHelpers.j, authPluginType))
                        {
                            challenge = packetReader.sN(packetReader.vG() - 1);
                        }
                        if (StringUtil.EX(PacketHelpers.G, authPluginType))
                        {
                            answer = AuthenticateOldPassword(password.m(), challenge, packetLen4);
                        }
                        else if (StringUtil.EX(PacketHelpers.b, authPluginType))
                        {
                            answer = AuthenticateNativePassword(password.m(), challenge, packetLen4);
                        }
                        else if (StringUtil.EX(PacketHelpers.o, authPluginType))
                        {
                            answer = AuthenticateCachingSha2Password(password.m(), challenge, packetLen4, 101, flag);
                        }
                        else if (StringUtil.EX(PacketHelpers.x, authPluginType))
                        {
                            answer = AuthenticateSha256Password(password.m(), challenge, packetLen4, flag);
                        }
                        else if (StringUtil.EX(PacketHelpers.j, authPluginType))
                        {
                            // The plugin matched by PacketHelpers.j sends the password through
                            // AuthenticateClearPassword, so it is refused unless flag, meaning
                            // SSL, is set.
                            if (!flag)
                            {
                                mLog.Log(0, "Error", "The authentication plugin '{0}' requires an SSL connection.", new string[] { authPluginType });
                                throw ExceptionFactory.k("Handshake", "The authentication plugin '{0}' requires an SSL connection.", new object[] {
                                   authPluginType
                                });
                            }
                            answer = AuthenticateClearPassword(password.m(), packetLen4);
                        }
                        else if (StringUtil.EX(PacketHelpers.f, authPluginType))
                        {
                            answer = AuthenticateWindows(ntlmVersion, domain.m() + "\\" + integratedSecurityUser.m(), password.m(), packetLen4);
                        }
                        else
                        {
                            mLog.Log(0, "Error", "The authentication plugin '{0}' is not supported.", new string[] { authPluginType });
							throw ExceptionFactory.k("Handshake", "The authentication plugin '{0}' is not supported.", new object[] {
							   authPluginType
							});
						}
                    }
				}
				else
                {
                    // firstByte 1 is accepted only when the greeting's plugin matches
                    // PacketHelpers.o. The value read after skipping 5 bytes then becomes the
                    // caching-SHA-2 starting state. A firstByte that is neither 1 nor 254 leaves
                    // answer unchanged for the check below.
                    if (firstByte == 1)
                    {
                        if (StringUtil.EX(PacketHelpers.o, authPluginType))
                        {
                            PacketReader packetReader = new PacketReader(answer);
                            packetReader.si(5);
                            int vg = packetReader.sy();
                            answer = this.AuthenticateCachingSha2Password(this.password.m(), challenge, packetLen4, vg, flag);
                        }
                        else
                        {
							mLog.Log( 0, "Error", "The authentication plugin '{0}' is not supported.",new string[] { authPluginType});
							throw ExceptionFactory.k("Handshake", "The authentication plugin '{0}' is not supported.", new object[] {
							   authPluginType
							});
						}
					}
				}

				// Whichever path ran, its last packet decides: 0 logs success, 255 is turned into
				// an exception, and any other value is rejected as an invalid response.
				firstByte = PacketHelpers.D(answer);
                if (firstByte == 0)
                {
                    mLog.Log(3, "Handshake", "Handshake OK.");
                }
                else 
                if (firstByte == 255)
                {
                    ErrorPacket sq = PacketHelpers.S(new PacketReader(answer), connectionState.g(), ProtocolDefaults.DefaultEncoding);
                    string errorMessage = sq.Y();

                    mLog.Log(0, "Error", errorMessage);
                    if (sq.L() == 1053)
                    {
						throw new BadStatementException( "Handshake", errorMessage);
					}
					else
					{
						// Errors other than 1053 carry sq.E() in square brackets in front of the
						// server message.
						throw new DataAccessException( "Handshake", "[" + sq.E() + "] "+ errorMessage);
					}
				}
				else
				{
					string strError = "Response: Unexpected packet from server.";
                    mLog.Log(0, "Error", strError);
					throw ExceptionFactory.k("Handshake", "Invalid response packet from server.", new object[0]);
				}
			}
			catch (System.Exception ex)
			{
				// Every exception from the steps above leaves this method as a DataAccessException
				// tagged "Handshake", including the BadStatementException raised for code 1053.
				// Callers therefore cannot catch BadStatementException from the handshake.
				throw new DataAccessException("Handshake", ErrorMessageUtil.q(ex));
			}

		}

		/// <summary>
		/// Runs an NTLM exchange wrapped in SPNEGO tokens. It sends an init token holding the
		/// negotiate message. If the reply's first value is 1, it decodes the server token, builds
		/// the authenticate message and sends it in a target token. If a second such reply comes,
		/// it requires negotiation state 0 and reads one more packet. The last packet read is
		/// returned for the final verdict.
		/// </summary>
		private byte[] AuthenticateWindows( int aNtlmVersion, string aDomainUser, string aPassword, byte aFromAuthenticationPacketSequence)
        {
            NtlmAuthenticator ntlmNegotiateBuilder = new NtlmAuthenticator();
            byte[] ntlmAuthenticationBuilder;
            
            ntlmNegotiateBuilder.D(aDomainUser);
            ntlmNegotiateBuilder.U(aPassword);
            ntlmNegotiateBuilder.J(aNtlmVersion);
            ntlmNegotiateBuilder.I();

            byte[] negotiateMessage = StringUtil.QH(ntlmNegotiateBuilder.R());
            byte[] authenticationMessage;
            PacketWriter clientSwitch = new PacketWriter();
            byte[] clientSwitchAuth;
            AuthMoreDataReader mediaDecoder;
            byte[] mediaPacket;
            SpnegoTargetToken converter;
            byte[] typeBuffer;
            byte[] headerBuffer;
            byte[] body;
            byte[][] mechanisms = new byte[1][];
            mechanisms[0] = SpnegoTokenBase.NtlmOid;
            ntlmAuthenticationBuilder = new SpnegoInitToken(mechanisms, negotiateMessage).Encode();
            clientSwitch.c(ntlmAuthenticationBuilder);
            SendPacket(mSession, clientSwitch, aFromAuthenticationPacketSequence, true);

            authenticationMessage = mSession.W().V(true);
            // If the server does not answer with the value 1, its reply is returned as it is, and
            // PerformHandshake judges it as OK, error or invalid.
            if (PacketHelpers.D(authenticationMessage) == 1) 
            {
                mediaDecoder = new AuthMoreDataReader(authenticationMessage);
                mediaDecoder.E();
                aFromAuthenticationPacketSequence = (byte)(mediaDecoder.a() + 1);
                mediaDecoder.a();
                mediaPacket = mediaDecoder.g();
                converter = new SpnegoTargetToken();
                converter.Decode(mediaPacket);
                typeBuffer = converter.GetResponseToken();
                ntlmNegotiateBuilder.h(StringUtil.QF(typeBuffer));
                ntlmNegotiateBuilder.V();
                headerBuffer = StringUtil.QH(ntlmNegotiateBuilder.J());
                converter = new SpnegoTargetToken(1, headerBuffer);
                ntlmAuthenticationBuilder = converter.Encode();
                clientSwitch = new PacketWriter();
                clientSwitch.c(ntlmAuthenticationBuilder);
                SendPacket(mSession, clientSwitch, aFromAuthenticationPacketSequence, true);
                body = mSession.W().V(true);
                // A second value-1 reply must report negotiation state 0, or the exchange is
                // rejected. The packet read after it is the result.
                if (PacketHelpers.D(body) == 1)
                {
                    mediaDecoder = new AuthMoreDataReader(body);
                    mediaDecoder.E();
                    aFromAuthenticationPacketSequence = (byte)(mediaDecoder.a() + 1);
                    mediaDecoder.a();
                    mediaPacket = mediaDecoder.g();
                    converter = new SpnegoTargetToken();
                    converter.Decode(mediaPacket);
                    if (converter.GetNegState() != 0)
                    {
                        throw ExceptionFactory.k("authentication_windows_client", "Invalid response packet from server.", new object[0]);
                    }
                    clientSwitchAuth = mSession.W().V(true);
                }
                else
                {
                    clientSwitchAuth = body;
                }
            }
            else
            {
                clientSwitchAuth = authenticationMessage;
            }
            return clientSwitchAuth;
        }

        /// <summary>
        /// The challenge must be exactly 20 bytes. The reply computed by PacketUtil.Y from
        /// challenge and password is sent with the given sequence, and the next server packet is
        /// returned for PerformHandshake to judge.
        /// </summary>
        private byte[] AuthenticateNativePassword(string pass, byte[] challenge, byte sequence)
        {
            if (challenge.Length != 20)
            {
                mLog.LogWithNumber(0, "Error", "The authPluginData length should be 20, but found: ", challenge.Length);
				throw ExceptionFactory.k("native_password_authentication", "Invalid authentication switch request packet", new object[0]);
			}

			PacketWriter answerPacket = new PacketWriter();
            answerPacket.c(PacketUtil.Y(challenge, pass));

            byte packetNr = sequence;
            SendPacket(mSession, answerPacket, packetNr++, true);

            byte[] output = mSession.W().V(true);
            return output;
        }

        /// <summary>
        /// Accepts an 8- or 20-byte challenge and uses only its first 8 bytes. The computed reply
        /// is sent, and the next server packet is returned.
        /// </summary>
        private byte[] AuthenticateOldPassword(string pass, byte[] challenge, byte sequence)
        {
            if (challenge.Length != 8 && challenge.Length != 20)
            {
                mLog.LogWithNumber(0, "Error", "The authPluginData length should be 8 or 20, but found: ", challenge.Length);
				throw ExceptionFactory.k("old_password_authentication", "Invalid authentication switch request packet", new object[0]);
			}

			// A 20-byte challenge is cut to its first 8 bytes, so both accepted lengths feed the
			// same 8-byte input to PacketUtil.q.
			if (challenge.Length == 20)
            {
                byte[] truncatedChallenge = new byte[8];
                ArrayCopier.P(challenge, 0, truncatedChallenge, 0, 8);
                challenge = truncatedChallenge;
            }

            PacketWriter answerPacket = new PacketWriter();
            answerPacket.c(PacketUtil.q(challenge, pass));

            byte packetNr = sequence;
            SendPacket(mSession, answerPacket, packetNr++, true);

            byte[] output = mSession.W().V(true);
            return output;
        }

        /// <summary>
        /// Used when the server asks for a plugin switch without plugin-auth capability. It matches
        /// AuthenticateOldPassword except for the extra answerPacket.x(0) call before sending.
        /// </summary>
        private byte[] AuthenticateOldPasswordTerminated(string pass, byte[] challenge, byte sequence)
        {
            if (challenge.Length != 8 && challenge.Length != 20)
            {
                mLog.LogWithNumber(0, "Error", "The authPluginData length should be 8 or 20, but found: ", challenge.Length);
				throw ExceptionFactory.k("old_password_authentication", "Invalid authentication switch request packet", new object[0]);
			}

			if (challenge.Length == 20)
            {
                byte[] truncatedChallenge = new byte[8];
                ArrayCopier.P(challenge, 0, truncatedChallenge, 0, 8);
                challenge = truncatedChallenge;
            }

            PacketWriter answerPacket = new PacketWriter();
            answerPacket.c(PacketUtil.q(challenge, pass));

			// This x(0) call is the only difference from AuthenticateOldPassword.
			answerPacket.x(0);

            byte packetNr = sequence;
            SendPacket(mSession, answerPacket, packetNr++, true);

            byte[] output = mSession.W().V(true);
            return output;
        }


        /// <summary>
        /// Has three paths. An empty password sends only x(0). Over SSL, the ASCII password is sent
        /// followed by x(0). Otherwise the server's public key is requested with x(1), and the
        /// result of PacketUtil.I over password, seed and key is sent. In each case the next server
        /// packet is returned.
        /// </summary>
        private byte[] AuthenticateSha256Password(string pass, byte[] seed, byte nextPacket, bool useSsl)
        {
            byte[] publicKey = null;
            PacketWriter packet = new PacketWriter();
            // With an empty password, neither the seed nor a public key is used.
            if (StringUtil.BH(pass))
            {
                packet.x(0);
                SendPacket(mSession, packet, nextPacket, true);
                return mSession.W().V(true);
            }
            // Over SSL the password goes out as ASCII bytes without a key request.
            if (useSsl)
            {
                packet.c(StringUtil.Wp(pass, "ASCII"));
                packet.x(0);
                SendPacket(mSession, packet, nextPacket, true);
                return mSession.W().V(true);
            }

            // The key reply's bytes after its first 4 become publicKey, and the sequence for the
            // encrypted password is taken from that reply.
            PacketWriter keyRequestPacket = new PacketWriter();
            keyRequestPacket.x(1);
            SendPacket(mSession, keyRequestPacket, nextPacket, true);
            byte[] keyPacket = mSession.W().V(true);
            publicKey = new byte[keyPacket.Length - 4];
            ArrayCopier.P(keyPacket, 4, publicKey, 0, publicKey.Length);
            nextPacket = (byte)(PacketHelpers.q(keyPacket) + 1);

            byte[] encryptedHashedPassword = PacketUtil.I(StringUtil.Wp(pass, "ASCII"), seed, publicKey);
            packet.c(encryptedHashedPassword);
            SendPacket(mSession, packet, nextPacket, true);

            return mSession.W().V(true);
        }

        /// <summary>
        /// A small state machine driven by fromPacket. 101 sends the scramble reply and reads the
        /// next state from the server's answer. 4 sends the full password, fetching the key through
        /// state 103 first when there is no SSL and no key. 3 and 102 read the final packet. Any
        /// other value is rejected.
        /// </summary>
        private byte[] AuthenticateCachingSha2Password(string pass, byte[] challenge, byte sequence, int fromPacket, bool useSsl)
        {
            byte[] publicKey = null;
            byte[] okPacket = null;
            bool isAuthSwitch = false;
            int maxAuthSwitchLoops = 100;

            while (!isAuthSwitch)
            {
                // The counter is checked before the decrement, so 101 passes run and the 102nd
                // throws.
                if (maxAuthSwitchLoops-- < 0)
                {
                    mLog.Log(0, "Error", "Too many authentication plugin negotiations.");
					throw ExceptionFactory.k("caching_sha2_password_authentication", "Too many authentication plugin negotiations.", new object[0]);
				}

				// State 101 needs a 20-byte challenge. A 255 reply becomes an exception, with code
				// 1053 again raising BadStatementException.
				if (fromPacket == 101)
                {
                    if (challenge.Length != 20)
                    {
                        mLog.LogWithNumber(0, "Error", "The authPluginData length should be 20, but found: ", challenge.Length);
						throw ExceptionFactory.k("caching_sha2_password_authentication", "Invalid authentication switch request packet", new object[0]);
					}
					PacketWriter answerPacket = new PacketWriter();
                    answerPacket.c(PacketUtil.g(challenge, pass));
                    SendPacket(mSession, answerPacket, sequence, true);

                    okPacket = mSession.W().V(true);
                    sequence = (byte)(PacketHelpers.q(okPacket) + 1);
                    int packetTypeMarker = PacketHelpers.D(okPacket);
                    if (packetTypeMarker == 255)
                    {
                        ErrorPacket errorPacket = PacketHelpers.S(new PacketReader(okPacket), connectionState.g(), connectionState.m());
                        if (errorPacket.L() == 1053)
                        {
							throw new BadStatementException( "Error", errorPacket.Y());
						}
						else
						{
							throw new DataAccessException( "Error", errorPacket.c() );
						}
					}

                    // Finds where the build number ends. For "5.5.16-log": firstDot 1, secondDot
                    // 3, and the digit scan moves indexBeforeDash from 4 to 6, stopping at '-'.
                    string version = connectionState.W();
                    int firstDot = version.IndexOf('.');
                    int secondDot = version.IndexOf('.', firstDot + 1);
                    int indexBeforeDash = secondDot + 1;
                    int i = indexBeforeDash;

                    while (i < version.Length)
                    {
                        char ch = version[i];
                        if ((('0' <= ch) && (ch <= '9')))
                        {
                            indexBeforeDash++;
                        }
                        else
                        {
                            break;
                        }
                        i++;
                    }
                    int major = StringUtil.ToInt(StringCutter.SubstringBetween(version, 0, firstDot), 0);
                    int minor = StringUtil.ToInt(StringCutter.SubstringBetween(version, firstDot + 1, secondDot), 0);
                    int build = StringUtil.ToInt(StringCutter.SubstringBetween(version, secondDot + 1, indexBeforeDash), 0);
                    // From version 5.5.16 on, the next state is read from byte 5 of the reply, and
                    // for older servers from byte 4. So 8.0.30 uses byte 5, while 5.5.15 uses byte
                    // 4.
                    fromPacket = major > 5 || (major == 5 && minor > 5) || (major == 5 && minor == 5 && build >= 16) ? okPacket[5] : okPacket[4];
                }
                else if (fromPacket == 4)
                {
                    byte[] passwordBuffer = StringUtil.Wp(pass, "ASCII");

                    PacketWriter answerPacket = new PacketWriter();
                    if (useSsl)
                    {
                        answerPacket.c(passwordBuffer);
                        answerPacket.x(0);
                    }
                    else
                    {
                        // Without SSL and without a key yet, the state detours through 103 to
                        // fetch the key, and 103 then returns to state 4.
                        if (publicKey == null)
                        {
                            fromPacket = 103;
                            continue;
                        }
                        byte[] xored = PacketUtil.I(passwordBuffer, challenge, publicKey);
                        answerPacket.c(xored);
                    }
                    SendPacket(mSession, answerPacket, sequence++, true);
                    fromPacket = 102;
                }
                else if (fromPacket == 103)
                {
                    // Requests the key with x(2) at the current sequence. The reply's bytes after
                    // its first 4 become the key, and the sequence is taken from that reply.
                    PacketWriter request = new PacketWriter();
                    request.x(2);
                    SendPacket(mSession, request, sequence, true);
                    okPacket = mSession.W().V(true);
                    PacketReader okPacketReader = new PacketReader(okPacket);
                    okPacketReader.si(4);
                    publicKey = new byte[okPacket.Length - 4];
                    okPacketReader.CG(publicKey, 0, publicKey.Length);

                    sequence = (byte)(PacketHelpers.q(okPacket) + 1);
                    fromPacket = 4;
                }
                else if (fromPacket == 3 || fromPacket == 102)
                {
                    // States 3 and 102 both end the loop after reading one more packet. That
                    // packet is returned for PerformHandshake to judge.
                    okPacket = mSession.W().V(true);
                    isAuthSwitch = true;
                }
                else
                {
                    mLog.Log(0, "Error", "Invalid response packet from server.");
					throw ExceptionFactory.k("caching_sha2_password_authentication", "Invalid response packet from server.", new object[0]);
				}
			}
            return okPacket;
        }


        /// <summary>
        /// An empty password sends only the x(0) call's content. Otherwise the ASCII password is
        /// sent, followed by x(0). PerformHandshake only calls this when SSL is on.
        /// </summary>
        private byte[] AuthenticateClearPassword(string pass, byte sequence)
        {
            PacketWriter packet = new PacketWriter();
            if (!StringUtil.BH(pass))
            {
                packet.c(StringUtil.Wp(pass, "ASCII"));
            }
            packet.x(0);
            SendPacket(mSession, packet, sequence, true);
            return mSession.W().V(true);
        }

        /// <summary>
        /// Passes each SHOW VARIABLES row to connectionState and then sets the system charset from
        /// character_set_system. It must run before InitializeContext, which queries
        /// max_allowed_packet, time_zone and system_time_zone.
        /// </summary>
        private void LoadServerVariables()
        {
            mLog.Log(2, "Connection", "Loading variables.");
            MySqlResultSet reader = new MySqlResultSet(null, this);
            try
            {
                SqlStatement2 command = new SqlStatement2();
                command.Initialize(connectionState, "SHOW VARIABLES", mLog);
                command.Execute(reader);
                while (reader.Next())
                {
                    string optionName = (string)reader.GetValue(0, 16);
                    string optionValue = (string)reader.GetValue(1, 16);
                    // Rows with a null name or a null value are skipped.
                    if (optionName != null && optionValue != null)
                    {
                        connectionState.R(optionName, optionValue);
                    }
                }
            }
            finally
            {
                reader.Close();
            }
            // Runs after the reader is closed, so it sees every variable the loop passed on.
            connectionState.n(connectionState.z("character_set_system"));
        }

        /// <summary>
        /// Chooses the charset name, from the characterset option or else from the greeting's
        /// charset index, and sends SET NAMES and SET character_set_results=NULL. It then passes
        /// every SHOW COLLATION id and charset pair to connectionState and finally sets the chosen
        /// name there.
        /// </summary>
        private void ConfigureCharacterSet()
        {
            ParameterBuilder innerCharacterSetName = new ParameterBuilder();
            innerCharacterSetName.c(characterSet.m());
            // An empty characterset option falls back to the name connectionState.a gives for
            // serverCharsetIndex. This is why the method runs after PerformHandshake.
            if (innerCharacterSetName.I() == 0)
            {
                innerCharacterSetName.c(connectionState.a(serverCharsetIndex));
            }
            SqlStatement2 command = new SqlStatement2();

            ParameterBuilder str = new ParameterBuilder();

            string charsetName = innerCharacterSetName.m();
            if (charsetName != null)
            {
                // Only letters, digits and underscores stay in the SET NAMES text: "utf8mb4" is
                // kept as it is, while "utf8';x" becomes "utf8x".
                charsetName = System.Text.RegularExpressions.Regex.Replace(charsetName, "[^A-Za-z0-9_]", "");
            }

            str.c("SET NAMES '");
            str.F(charsetName);
            str.F("'");

            command.Initialize(connectionState, str.m(), mLog);

            command.ExecuteCore(null, false);

            // SET character_set_results=NULL is sent as a separate statement right after SET
            // NAMES.
            SqlStatement2 command3 = new SqlStatement2();

            command3.Initialize(connectionState, "SET character_set_results=NULL", mLog);

            command3.ExecuteCore(null, false);

            mLog.Log(2, "Connection", "Loading charset.");

            MySqlResultSet reader = new MySqlResultSet(null, this);
            try
            {
                SqlStatement2 command2 = new SqlStatement2();
                command2.Initialize(connectionState, "SHOW COLLATION", mLog);
                command2.Execute(reader);
                while (reader.Next())
                {
                    // Collations that belong to no one character set (MariaDB's uca1400_*) have
                    // neither an id nor a character set, and are skipped.
                    object index = reader.GetValue(2, 11);
                    string mappingName = (string)reader.GetValue(1, 16);
                    if (index != null && mappingName != null)
                    {
                        connectionState.J((int)index, mappingName);
                    }
                }
            }
            finally
            {
                reader.Close();
            }
            // The name passed here is the unfiltered one, not the charsetName sent in SET NAMES.
            connectionState.Y(innerCharacterSetName.m());
        }

        /// <summary>
        /// Sends one batch holding only the positive timeouts. For example, 120 and 600 give "set
        /// net_write_timeout=120;set wait_timeout=600;". With both at their default of -1, nothing
        /// is sent.
        /// </summary>
        private void ApplyServerTimeouts()
        {
            SqlStatement2 command = new SqlStatement2();

            SqlTextBuilder batchGenerator = new SqlTextBuilder();
            // Unparseable option values have already become 60 and 28800 in ApplyConnectionOption,
            // so only explicit values of zero or less are skipped here.
            if (serverTimeoutForNetReadWrite > 0)
            {
                batchGenerator.sK("set net_write_timeout=").sK(serverTimeoutForNetReadWrite).sK(";");
            }
            if (serverTimeoutForWait > 0)
            {
                batchGenerator.sK("set wait_timeout=").sK(serverTimeoutForWait).sK(";");
            }
            if (batchGenerator.I() > 0)
            {
                command.Initialize(connectionState, batchGenerator.ToString(), mLog);
                command.ExecuteCore(null, false);
            }
        }

        /// <summary>
        /// Sets maxPacketSize from the server and the session time zone. It needs the variables
        /// loaded by LoadServerVariables, so it must follow it.
        /// </summary>
        protected internal void InitializeContext()
        {
            mLog.Log(2, "Connection", "Initializing context.");

            // A missing or non-numeric max_allowed_packet keeps PacketHelpers.B. The next line
            // caps any larger server value at PacketHelpers.B.
            maxPacketSize = ParseInt(connectionState.z("max_allowed_packet"), (int)PacketHelpers.B);

            maxPacketSize = Math.Min((int)PacketHelpers.B, maxPacketSize);

            connectionState.BV(ResolveServerTimeZone());

        }

        /// <summary>
        /// Order of precedence: a ServerTimeZone property of "LOCAL" gives the local zone id;
        /// another non-blank property is used as it stands; otherwise the server's time_zone
        /// decides. Example: with no property, time_zone "SYSTEM" and system_time_zone "UTC" give
        /// "UTC", while time_zone "+02:00" gives "+02:00".
        /// </summary>
        private System.TimeZoneInfo ResolveServerTimeZone()
        {
            string aValue = mConnection.GetConnectionProperty("ServerTimeZone");
            string tzname = System.TimeZoneInfo.Local.Id;
            string fallbackTzName = tzname;

            // "LOCAL" and every path that finds no usable value end with the local zone id from
            // TimeZoneInfo.Local.
            if (StringUtil.EX(aValue, "LOCAL" ))
            {
                fallbackTzName = tzname;

            } else if (!StringUtil.BH(aValue) && StringUtil.WJ(aValue, " ").Length > 0)
            {
                fallbackTzName = aValue;
            }
            else
            {
                // An empty system_time_zone under SYSTEM, or a blank time_zone, keeps the local
                // zone id.
                String variableTZ = connectionState.z("time_zone");
                if (StringUtil.EX("SYSTEM", variableTZ))
                {
                    string systemTZVariable = connectionState.z("system_time_zone");
                    mLog.Log(2, "Connection", "The system_time_zone is " + systemTZVariable );
                    if (systemTZVariable != null && systemTZVariable.Length > 0)
                    {
                        fallbackTzName = systemTZVariable;
                    }
                }
                else if (!StringUtil.BH(variableTZ) )
                {
                    fallbackTzName = variableTZ;
                }
            }
            return ProtocolSession.V(fallbackTzName, this);
        }

        /// <summary>
        /// Runs USE for a non-empty name after PacketUtil.a has processed it. connectionState.c is
        /// updated only after the statement returns, so a failed USE leaves the recorded database
        /// unchanged.
        /// </summary>
        private void UseDatabase(string dbName)
        {
            SqlStatement2 command = new SqlStatement2();
            ParameterBuilder str = new ParameterBuilder();
            ParameterBuilder userSchema= new ParameterBuilder();
            userSchema.c(dbName);
            if (userSchema.I() > 0)
            {
                PacketUtil.a(userSchema);
                str.c("USE ");
                str.F(userSchema.m());
                command.Initialize(connectionState, str.m(), mLog);
                command.ExecuteCore(null, false);
                // The recorded name is the processed one, which may differ from the schema field
                // read by GetDatabaseName.
                connectionState.c(userSchema.m());
            }
        }

        /// <summary>
        /// Returns defaultValue for anything int.Parse rejects, such as null, "", "12a" or
        /// "99999999999".
        /// </summary>
        private int ParseInt(string s, int defaultValue)
        {
            try
            {
                return int.Parse(s);
            }
            catch (System.Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Does the same as GetLoggerIfEnabled: it returns mLog only while logging is enabled, and
        /// null otherwise.
        /// </summary>
        private SqlLogger GetLogger()
        {
            if (mLog.IsEnabled())
            {
                return mLog;
            }
            return null;
        }

        /// <summary>
        /// Maps a certificate store type name, compared without regard to case, to its numeric
        /// code. null and unknown names return 0, the same as USER.
        /// </summary>
        private static int ParseCertificateType(string aValue)
        {
            if (aValue != null)
            {
                if (StringCutter.EqualsIgnoreCase(aValue, "USER"))
                {
                    return 0;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "MACHINE"))
                {
                    return 1;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "PFXFILE"))
                {
                    return 2;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "PFXBLOB"))
                {
                    return 3;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "JKSFILE"))
                {
                    return 4;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "JKSBLOB"))
                {
                    return 5;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "PEMKEY_FILE"))
                {
                    return 6;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "PEMKEY_BLOB"))
                {
                    return 7;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "PUBLIC_KEY_FILE"))
                {
                    return 8;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "PUBLIC_KEY_BLOB"))
                {
                    return 9;
                }
                // The codes do not follow the order of the names: SSHPUBLIC_KEY_FILE is 13 while
                // SSHPUBLIC_KEY_BLOB is 10.
                if (StringCutter.EqualsIgnoreCase(aValue, "SSHPUBLIC_KEY_FILE"))
                {
                    return 13;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "SSHPUBLIC_KEY_BLOB"))
                {
                    return 10;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "P7BFILE"))
                {
                    return 11;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "PPKFILE"))
                {
                    return 14;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "XMLFILE"))
                {
                    return 16;
                }
                if (StringCutter.EqualsIgnoreCase(aValue, "XMLBLOB"))
                {
                    return 17;
                }
            }
            // Reached for null and for every unrecognised name.
            return 0;
        }

        /// <summary>
        /// mSession is set by Configure during construction and Close does not clear it. Its null
        /// check therefore matters only before Configure has run.
        /// </summary>
        public bool IsConnected()
        {
            if (mSession == null)
            {
                return false;
            }
            return mSession.g();
        }

		/// <summary>
		/// PacketHelpers.B until InitializeContext caps it by max_allowed_packet. It also goes into
		/// the SSL request and login packets built during the handshake.
		/// </summary>
		public int GetMaxPacketSize()
        {
            return maxPacketSize;
        }

        /// <summary>
        /// Set from the server greeting in PerformHandshake, and 0 before a handshake has run.
        /// </summary>
        public int GetServerVersionNumber()
        {
            return serverVersionNumber;
        }
    }
}
