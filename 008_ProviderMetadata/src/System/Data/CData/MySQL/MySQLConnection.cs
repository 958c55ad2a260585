namespace System.Data.CData.MySQL
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;
	using System.Data;
	using System.Data.Common;
    using System.Collections.Generic;
	using System.Transactions;
	using ProviderMetadata;
	using System.Collections;

  /// <summary>
  /// The object represents a connection to a MySQL data store.
  /// </summary>
  [
	 ToolboxItem("System.Data.CData.MySQL.MySQLConnectionToolboxItem, System.Data.CData.MySQL.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076"),
   LicenseProvider(typeof(MySQLConnectionExtraValues)),
   DesignerAttribute("System.Data.CData.MySQL.MySQLConnectionDesigner, System.Data.CData.MySQL.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076"),
  ]
	public class MySQLConnection : CDataConnectionBase, IDbConnection, IDisposable, ICloneable {
        private string rtk;

        private MySQLTransaction _transaction;
        private System.ComponentModel.License lob;

        [
		   Description("Information about the component. Click to visit the product web page."), ParenthesizePropertyName(true), DefaultValue("CData ADO.NET Provider for MySQL 2021 - www.vendor.example"),
   System.ComponentModel.EditorAttribute(typeof(AboutMySQLConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))
		]

		public string About
		{
			get {
			string ver = "CData ADO.NET Provider for MySQL 2021 [Build 8091]";
			return ver;
			}
			set{}
		} 

        static readonly object licenseManagerLock = new object();

        static MySQLConnection() {
            LocaleInitializer.P("en");
        }

        /// <summary>
        /// Creates a new MySQLConnection.
        /// </summary>
        public MySQLConnection() : this("") {
        }

        ~MySQLConnection()
        {
        }

        /// <summary>
        /// Creates a new MySQLConnection from the given string builder.
        /// </summary>
        public MySQLConnection(MySQLConnectionStringBuilder settings) : this(settings.ConnectionString, null) {            
        }

        /// <summary>
        /// Creates a new MySQLConnection from the given <c>MySQLConnectionStringBuilder</c> and runtime key.
        /// </summary>
        public MySQLConnection(MySQLConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) {
        }

        /// <summary>
        /// Creates a new MySQLConnection from the given <c>string</c>.
        /// </summary>
        public MySQLConnection(string connectionString) : this(connectionString, null) {
        }

        internal MySQLConnectionStringBuilder connString = null;
        private bool rtk_pass = false;
        private int daysLeft = -1;

        /// <summary>
        /// Creates a new MySQLConnection from the given <c>string</c> and runtime key.
        /// </summary>
        public MySQLConnection(string connectionString, string rtk) : base() {
            avg = connectionString;
            try {
                if (!StringUtil.BH(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
                    LicenseLocator builder = new LicenseLocator(connectionString);
                    for (; ; ) {
                        LicenseRecord ele;
                        if ((ele = builder.b()) == null) { break; }
                        if (StringUtil.EqualsIgnoreCase("OEMKey", ele.r)) {
                            string oemKey = ele.X;
                            if (oemKey != null) {
                                if (LicenseValidator.Y(oemKey)) {
                                    rtk_pass = true;
                                    return;
                                }
                                if (!StringUtil.BH(avf.GetConnectionProperty("logfile"))) {
                                    try {
                                        FileLogger.x(avf.GetConnectionProperty("logfile")).c(0, "Error validating license: " + System.Environment.StackTrace);
                                    } catch (Exception) { }
                                }
                            }
                            break;
                        }
                    }
                }
            } catch(Exception) { }
            if (rtk != null) {
				this.rtk = rtk;
				LicenseValidator.a(15, typeof(MySQLConnection), rtk, ref daysLeft);
                rtk_pass = true;
            } else if (System.ComponentModel.LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime) {
                lock (typeof(System.ComponentModel.LicenseManager)) {
                    System.ComponentModel.LicenseContext prevContext = System.ComponentModel.LicenseManager.CurrentContext;
                    try {
                        System.ComponentModel.LicenseManager.CurrentContext = new LicenseContextImpl();
                        System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
                        System.ComponentModel.LicenseManager.Validate(typeof(MySQLConnection), this);
                    } catch (Exception) { }
                    finally {
                        System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
                        System.ComponentModel.LicenseManager.CurrentContext = prevContext;
                    }
                }
            } else {
                lob = System.ComponentModel.LicenseManager.Validate(typeof(MySQLConnection), this);
            }
        }

        public event CDataConnectionBase.LogEventHandler Log {
            add { A += value; }
            remove {
                A -= value;
                if (A == null && avf != null) {
                    avf.S((LogHandler)null);
                }
            }
        }
        
		public event SyncTransformEventHandler SyncTransformSchema {
            add { B = Delegate.Combine(B, value); }
            remove { B = Delegate.Remove(B, value); }
        }
		public event SyncTransformEventHandler SyncTransformRow {
            add { j = Delegate.Combine(j, value); }
            remove { j = Delegate.Remove(j, value); }
        }

        /// <summary>
        /// Runtime license key (derived automatically from the development license).
        /// </summary>
		[
		  DefaultValue(""),
		  Description("Runtime license key (derived automatically from the development license)."),
		  Browsable(false),
		  DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		  Category("MySQL"),
		]
        public string RuntimeLicense {
            get {
                if (rtk != null && rtk.Length > 0) {
                    return rtk;
                }
                try {
                    int flags = 0;
                    rtk = LicenseValidator.E(15, typeof(MySQLConnection), ref flags);
                } catch (Exception) {
                }
                return rtk == null ? "" : rtk;
            }
            set {
                if (value != null && value.Length > 0) {
                    rtk = value;
                }
                if ("-".Equals(value)) {
                    rtk = null;
                }
            }
        }

        /// <summary>
        /// Verifies the runtime license key.
        /// </summary>
		public bool CheckRuntimeLicense {
            get {
                int flag = LicenseValidator.O(15, rtk);
                if (flag == 0) {
                    return true;
                } else {
                    return false;
                }
            }
        }

        internal override System.Data.Common.DbConnectionStringBuilder ConnString {
            get {
                if (connString == null) {
                    ConnectionInfo connection = ConnectionPoolManager.m().I(avg);
                    if (connection != null && connection.w != null) {
                        connString = (MySQLConnectionStringBuilder)(object)connection.w;
                        return connString;
                    }
                    connString = new MySQLConnectionStringBuilder(avg);
                    return connString;
                }
                connString = new MySQLConnectionStringBuilder(avg);
                return connString;
            }
        }

        /// <summary>
        /// The connection string that includes the source db name, and other parameters needed to establish the initial connection.
        /// </summary>
        public override string ConnectionString {
			get { 
				MySQLConnectionStringBuilder builder = (MySQLConnectionStringBuilder) this.ConnString;
				string ret = builder.ConnectionString;
				return ret; 
			}
			set {
				base.x();
				avg = value;
			}
		}

        internal override ExtendedConnection DataConnection {
            get {
                if (avf == null) {
                    this.Initialize();
                }
                return avf;
            }
        }

		/// <summary>
		///	Indicates the time (in seconds) to wait for the connection to open.
		/// </summary>
		public override int ConnectionTimeout {
            get {
                int timeOut = this.DataConnection.GetConnectionTimeout();
                return timeOut;
            }
        }

        /// <summary>
        /// The name of the default database or file to be used when a connection is open.
        /// </summary>
        public override string Database {
            get {
                string database = this.DataConnection.GetCatalogName();
                return database;
            }
        }

        /// <summary>
        /// The name of the data source.
        /// </summary>
        public override string DataSource {
            get {
                string server = ProviderInfo.ProductName;
                return server;
            }
        }

        protected override DbProviderFactory DbProviderFactory {
            get {
                MySQLProviderFactory factory = this.ProviderFactory;
                return factory;
            }
        }

        public MySQLProviderFactory ProviderFactory {
            get {
                MySQLProviderFactory factory = MySQLProviderFactory.Instance;
                return factory;
            }
        }

        /// <summary>
        /// Gets a string that represents the version of the server to which the object is connected.
        /// </summary>
        public override string ServerVersion {
            get {
                string ver = "21.0.8091.0";
                return ver;
            }
        }

        /// <summary>
        /// Indicates the state of the connection, either Open or Closed.
        /// </summary>
        public override System.Data.ConnectionState State {
            get {
                System.Data.ConnectionState state = (this.avf == null) || (!this.avf.P())?System.Data.ConnectionState.Closed:System.Data.ConnectionState.Open;
                return state;
            }
        }

        protected override DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel) {
            DbTransaction transaction = this.BeginTransaction(isolationLevel);
            return transaction;
        }

        public static void RegisterFunction(global::EvdeFen.Sql.IFunction function) {
            FunctionRegistry.x(function);
        }

		/// <summary>
		///	Begins a database transaction with the specified isolation level.
		/// </summary>
        public MySQLTransaction BeginTransaction(System.Data.IsolationLevel isolationLevel) {
            try {
                if (this.State != ConnectionState.Open) {
                    this.Open();
                }
                if (avf.Qd(global::EvdeFen.Sql.DbOptions.SupportTransaction, false)) {
                    avf.q((int)(isolationLevel));
                    avf.E();
                    _transaction = new MySQLTransaction(this, isolationLevel);
                } else {
                    _transaction = new MySQLTransaction(this);
                }
            } catch(Exception e) {
                throw ErrorTranslator.I(e);
            }
            return _transaction;
        }

        public override void EnlistTransaction(Transaction transaction) {
        }

        /// <summary>
        /// Changes the actively connected database.
        /// </summary>
        public override void ChangeDatabase(string databaseName)
        {
            //not supported
        }

        /// <summary>
        /// Closes the connection to the source; an error will occur if the connection is not open.
        /// </summary>
        public override void Close() {
            try {
                if (_transaction != null) {
                    _transaction.Dispose();
                    _transaction = null;
                }
                ConnectionState oldState = this.State;
                base.Close();
                if (oldState != this.State) {
                    OnStateChange(new StateChangeEventArgs(oldState, this.State));
                }
            } catch (Exception e) {
                throw ErrorTranslator.I(e);
            }
        }

		/// <summary>
		///	Returns a command object associated with this connection.
		/// </summary>
        protected override DbCommand CreateDbCommand() {
            DbCommand cmd = new MySQLCommand("", this);
            return cmd;
        }

		/// <summary>
		///	Returns a command object associated with this connection.
		/// </summary>
        public MySQLCommand CreateCommand() {  
            MySQLCommand cmd = new MySQLCommand("", this);
            return cmd;
        }

		/// <summary>
		///	Opens the connection using the current settings.
		/// </summary>
        public override void Open() {
            if (this.State == System.Data.ConnectionState.Open) { return;  }
            try {
                ConnectionInfo connection = ConnectionPoolManager.m().I(avg);
                if (connection == null) { 
                    InitializeProperties();
                }
                ConnectionState oldState = this.State;
                base.Open();
                if (oldState != this.State) {
                    OnStateChange(new StateChangeEventArgs(oldState, this.State));
                }
            } catch (ArgumentException) {
                throw;
            } catch (System.Data.Common.DbException) {
                throw;
            } catch (Exception e) {
                throw ErrorTranslator.I(e);
            }
        }

        internal override void Initialize() {
            this.InitializeProperties();
            avf = new NativeSession(ProviderInfo.EditionName);
            avf.U(avh);
        }

        internal void ValidateLicense() {
            if (!rtk_pass) {
                if (!string.IsNullOrEmpty(connString.RTK) && string.IsNullOrEmpty(rtk)) {
                    rtk = connString.RTK;
                }
                if (string.IsNullOrEmpty(rtk)) {
                    rtk = avf.GetConnectionProperty("rtk");
                }
                String oemKey = avf.GetConnectionProperty("OEMKey");
                if (!StringUtil.BH(oemKey)) {
                    if (LicenseValidator.Y(oemKey)) {
                        rtk_pass = true;
                        if(StringUtil.q(oemKey, "DataSync_", false)) {
                            avf.axg = avf.df("TrialVersionRowsLimit", avf.axg);
                        }
                    } else {
                        String logfile = avf.GetConnectionProperty("logfile");
                        if (!StringUtil.BH(logfile)) {
                            try {
                                FileLogger.x(logfile).c(0, "Error validating license: " + System.Environment.StackTrace);
                            } catch(Exception) { }
                        }
                    }
                }
                if (!rtk_pass) {
					try {
                        LicenseValidator.a(15, typeof(MySQLConnection), rtk, ref daysLeft);
                        rtk_pass = true;
                    } catch (Exception e) {
                        String logfile = avf.GetConnectionProperty("logfile");
                        if (!StringUtil.BH(logfile)) {
                            try {
                                FileLogger.x(logfile).c(0, "Error validating license: " + e.Message);
                            } catch (Exception) { }
                        }
                        throw;
                    }
                }
            }
        }

        public System.Collections.Hashtable GetLastResult() {
            System.Collections.Hashtable result = q();
            return result;
        }
        
        public void TestConnection() {
            a();
        }

        public void SetConnectionProperty(String name, Object value) {
            avh.S(StringUtil.ToPropertyKey(name), value);
            if (avf != null && name.StartsWith("_modify_")) {
                avf.SetConnectionProperty(StringUtil.ToPropertyKey(name), ""+value);
            }
        }

		/// <summary>
		///	Returns the default schema collection.
		/// </summary>
        public override System.Data.DataTable GetSchema() {
            System.Data.DataTable dt = this.GetSchema(SchemaCollections.N);
            return dt;
        }

		/// <summary>
		///	Returns all the metadata for the requested schema.
		/// </summary>
        public override System.Data.DataTable GetSchema(String collection) {
            System.Data.DataTable dt = this.GetSchema(collection, null);
            return dt;
        }

		/// <summary>
		///	Returns all the metadata for the requested schema and restrictions.
		/// </summary>
        public override System.Data.DataTable GetSchema(String collection, string[] restrictions) {
            try {
                return t(collection, restrictions);
            } catch (System.Data.Common.DbException) {
                throw;
            } catch (Exception e) {
                throw ErrorTranslator.I(e);
            }
        }

        public string Config(String config) {
            ConfigParser parser = new ConfigParser(config);
            string result = a(parser);
            return result;
        }

        public static void ClearPool(MySQLConnection connection) {
            if (connection != null) {
                ConnectionPoolManager.m().ClearPool(connection.avg);
            }
        }

        public static void ClearAllPools() {
            ConnectionPoolManager.m().ClearAll();
        }

        public object Clone() {
            object obj = new MySQLConnection(ConnectionString, rtk);
            return obj;
        }

        public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
            if (schemaDefinition == null) {
                avf.n((SchemaDefinitionBase)null);
            } else {
                avf.n(new SchemaDefinitionAdapter(schemaDefinition));
            }
        }

        public System.Collections.Generic.List<global::EvdeFen.Sql.SQLWarning> GetWarnings() {
            System.Collections.Generic.List<global::EvdeFen.Sql.SQLWarning> warnings = null;
            return warnings;
        }

        public void ClearWarnings() {
        }

        public static void SetTokenStoreFactory(object factory) {
            if (factory == null) {
                throw new ArgumentNullException("Cannot assign null token store factory on connection");
            }
            ExtendedConnection.t(new TokenStoreFactoryAdapter(factory));
        }

        #region "helper methods"

        private void InitializeProperties() {
            MySQLConnectionStringBuilder connectionString = (MySQLConnectionStringBuilder) ConnString;
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("AllowUserVariables"))) { avh.S(StringUtil.ToPropertyKey("AllowUserVariables"), connectionString.AllowUserVariables.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("AuthScheme"))) { avh.S(StringUtil.ToPropertyKey("AuthScheme"), connectionString.AuthScheme.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("AzureTenant"))) { avh.S(StringUtil.ToPropertyKey("AzureTenant"), connectionString.AzureTenant.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("BrowsableSchemas"))) { avh.S(StringUtil.ToPropertyKey("BrowsableSchemas"), connectionString.BrowsableSchemas.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Characterset"))) { avh.S(StringUtil.ToPropertyKey("Characterset"), connectionString.Characterset.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("ConnectionLifeTime"))) { avh.S(StringUtil.ToPropertyKey("ConnectionLifeTime"), connectionString.ConnectionLifeTime.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Database"))) { avh.S(StringUtil.ToPropertyKey("Database"), connectionString.Database.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Domain"))) { avh.S(StringUtil.ToPropertyKey("Domain"), connectionString.Domain.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("FirewallPassword"))) { avh.S(StringUtil.ToPropertyKey("FirewallPassword"), connectionString.FirewallPassword.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("FirewallPort"))) { avh.S(StringUtil.ToPropertyKey("FirewallPort"), connectionString.FirewallPort.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("FirewallServer"))) { avh.S(StringUtil.ToPropertyKey("FirewallServer"), connectionString.FirewallServer.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("FirewallType"))) { avh.S(StringUtil.ToPropertyKey("FirewallType"), connectionString.FirewallType.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("FirewallUser"))) { avh.S(StringUtil.ToPropertyKey("FirewallUser"), connectionString.FirewallUser.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("InitiateOAuth"))) { avh.S(StringUtil.ToPropertyKey("InitiateOAuth"), connectionString.InitiateOAuth.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("IntegratedUser"))) { avh.S(StringUtil.ToPropertyKey("IntegratedUser"), connectionString.IntegratedUser.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Location"))) { avh.S(StringUtil.ToPropertyKey("Location"), connectionString.Location.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Logfile"))) { avh.S(StringUtil.ToPropertyKey("Logfile"), connectionString.Logfile.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("LogModules"))) { avh.S(StringUtil.ToPropertyKey("LogModules"), connectionString.LogModules.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("MaxLogFileCount"))) { avh.S(StringUtil.ToPropertyKey("MaxLogFileCount"), connectionString.MaxLogFileCount.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("MaxLogFileSize"))) { avh.S(StringUtil.ToPropertyKey("MaxLogFileSize"), connectionString.MaxLogFileSize.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("MaxRows"))) { avh.S(StringUtil.ToPropertyKey("MaxRows"), connectionString.MaxRows.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("NTLMVersion"))) { avh.S(StringUtil.ToPropertyKey("NTLMVersion"), connectionString.NTLMVersion.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("OAuthAccessToken"))) { avh.S(StringUtil.ToPropertyKey("OAuthAccessToken"), connectionString.OAuthAccessToken.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("OAuthClientId"))) { avh.S(StringUtil.ToPropertyKey("OAuthClientId"), connectionString.OAuthClientId.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("OAuthClientSecret"))) { avh.S(StringUtil.ToPropertyKey("OAuthClientSecret"), connectionString.OAuthClientSecret.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("OAuthExpiresIn"))) { avh.S(StringUtil.ToPropertyKey("OAuthExpiresIn"), connectionString.OAuthExpiresIn.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("OAuthSettingsLocation"))) { avh.S(StringUtil.ToPropertyKey("OAuthSettingsLocation"), connectionString.OAuthSettingsLocation.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("OAuthTokenTimestamp"))) { avh.S(StringUtil.ToPropertyKey("OAuthTokenTimestamp"), connectionString.OAuthTokenTimestamp.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("OAuthVerifier"))) { avh.S(StringUtil.ToPropertyKey("OAuthVerifier"), connectionString.OAuthVerifier.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Other"))) { avh.S(StringUtil.ToPropertyKey("Other"), connectionString.Other.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Password"))) { avh.S(StringUtil.ToPropertyKey("Password"), connectionString.Password.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("PoolIdleTimeout"))) { avh.S(StringUtil.ToPropertyKey("PoolIdleTimeout"), connectionString.PoolIdleTimeout.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("PoolMaxSize"))) { avh.S(StringUtil.ToPropertyKey("PoolMaxSize"), connectionString.PoolMaxSize.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("PoolMinSize"))) { avh.S(StringUtil.ToPropertyKey("PoolMinSize"), connectionString.PoolMinSize.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("PoolWaitTime"))) { avh.S(StringUtil.ToPropertyKey("PoolWaitTime"), connectionString.PoolWaitTime.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Port"))) { avh.S(StringUtil.ToPropertyKey("Port"), connectionString.Port.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("ProxyAuthScheme"))) { avh.S(StringUtil.ToPropertyKey("ProxyAuthScheme"), connectionString.ProxyAuthScheme.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("ProxyAutoDetect"))) { avh.S(StringUtil.ToPropertyKey("ProxyAutoDetect"), connectionString.ProxyAutoDetect.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("ProxyExceptions"))) { avh.S(StringUtil.ToPropertyKey("ProxyExceptions"), connectionString.ProxyExceptions.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("ProxyPassword"))) { avh.S(StringUtil.ToPropertyKey("ProxyPassword"), connectionString.ProxyPassword.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("ProxyPort"))) { avh.S(StringUtil.ToPropertyKey("ProxyPort"), connectionString.ProxyPort.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("ProxyServer"))) { avh.S(StringUtil.ToPropertyKey("ProxyServer"), connectionString.ProxyServer.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("ProxySSLType"))) { avh.S(StringUtil.ToPropertyKey("ProxySSLType"), connectionString.ProxySSLType.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("ProxyUser"))) { avh.S(StringUtil.ToPropertyKey("ProxyUser"), connectionString.ProxyUser.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("QueryPassthrough"))) { avh.S(StringUtil.ToPropertyKey("QueryPassthrough"), connectionString.QueryPassthrough.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Readonly"))) { avh.S(StringUtil.ToPropertyKey("Readonly"), connectionString.Readonly.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("RTK"))) { avh.S(StringUtil.ToPropertyKey("RTK"), connectionString.RTK.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Server"))) { avh.S(StringUtil.ToPropertyKey("Server"), connectionString.Server.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("ServerTimeZone"))) { avh.S(StringUtil.ToPropertyKey("ServerTimeZone"), connectionString.ServerTimeZone.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSHAuthMode"))) { avh.S(StringUtil.ToPropertyKey("SSHAuthMode"), connectionString.SSHAuthMode.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSHClientCert"))) { avh.S(StringUtil.ToPropertyKey("SSHClientCert"), connectionString.SSHClientCert.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSHClientCertPassword"))) { avh.S(StringUtil.ToPropertyKey("SSHClientCertPassword"), connectionString.SSHClientCertPassword.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSHClientCertSubject"))) { avh.S(StringUtil.ToPropertyKey("SSHClientCertSubject"), connectionString.SSHClientCertSubject.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSHClientCertType"))) { avh.S(StringUtil.ToPropertyKey("SSHClientCertType"), connectionString.SSHClientCertType.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSHPassword"))) { avh.S(StringUtil.ToPropertyKey("SSHPassword"), connectionString.SSHPassword.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSHPort"))) { avh.S(StringUtil.ToPropertyKey("SSHPort"), connectionString.SSHPort.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSHServer"))) { avh.S(StringUtil.ToPropertyKey("SSHServer"), connectionString.SSHServer.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSHServerFingerprint"))) { avh.S(StringUtil.ToPropertyKey("SSHServerFingerprint"), connectionString.SSHServerFingerprint.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSHUser"))) { avh.S(StringUtil.ToPropertyKey("SSHUser"), connectionString.SSHUser.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSLClientCert"))) { avh.S(StringUtil.ToPropertyKey("SSLClientCert"), connectionString.SSLClientCert.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSLClientCertPassword"))) { avh.S(StringUtil.ToPropertyKey("SSLClientCertPassword"), connectionString.SSLClientCertPassword.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSLClientCertSubject"))) { avh.S(StringUtil.ToPropertyKey("SSLClientCertSubject"), connectionString.SSLClientCertSubject.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSLClientCertType"))) { avh.S(StringUtil.ToPropertyKey("SSLClientCertType"), connectionString.SSLClientCertType.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("SSLServerCert"))) { avh.S(StringUtil.ToPropertyKey("SSLServerCert"), connectionString.SSLServerCert.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Tables"))) { avh.S(StringUtil.ToPropertyKey("Tables"), connectionString.Tables.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Timeout"))) { avh.S(StringUtil.ToPropertyKey("Timeout"), connectionString.Timeout.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("UseConnectionPooling"))) { avh.S(StringUtil.ToPropertyKey("UseConnectionPooling"), connectionString.UseConnectionPooling.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("User"))) { avh.S(StringUtil.ToPropertyKey("User"), connectionString.User.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("UseSSH"))) { avh.S(StringUtil.ToPropertyKey("UseSSH"), connectionString.UseSSH.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("UseSSL"))) { avh.S(StringUtil.ToPropertyKey("UseSSL"), connectionString.UseSSL.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Verbosity"))) { avh.S(StringUtil.ToPropertyKey("Verbosity"), connectionString.Verbosity.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("Views"))) { avh.S(StringUtil.ToPropertyKey("Views"), connectionString.Views.ToString());	}
			if(!avh.ContainsKey(StringUtil.ToPropertyKey("ZeroDatesToNull"))) { avh.S(StringUtil.ToPropertyKey("ZeroDatesToNull"), connectionString.ZeroDatesToNull.ToString());	}
            foreach (KeyValuePair<string, string> kvp in connectionString.UndocumentedProperties) {
                avh.S(StringUtil.ToPropertyKey(kvp.Key), kvp.Value);
            }
		}
        #endregion

    }

}
