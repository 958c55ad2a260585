/*
 * Implements an ADO.NET connection for MySQL on top of a shared base class, a pooled connection
 * registry and a session object held in avf. The constructor keeps the raw connection string in
 * avg and runs license checks: first an OEMKey entry found in the string, then a runtime key
 * passed in, and otherwise the .NET LicenseManager. Open copies each connection-string setting
 * into the avh property store through InitializeProperties, unless the pool already has an entry
 * for avg, and then lets the base class open. DataConnection lazily builds the session the same
 * way when it is first needed. Open, Close and BeginTransaction convert unexpected exceptions
 * through ErrorTranslator.I, and Open and Close raise StateChange only when State actually
 * changed.
 */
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
        /// <summary>
        /// Runtime key. It is set by the two-argument constructors or the RuntimeLicense setter, or
        /// filled in by ValidateLicense from the parsed RTK setting or the session's rtk property.
        /// Null means no key has been supplied.
        /// </summary>
        private string rtk;

        /// <summary>
        /// The transaction most recently returned by BeginTransaction. Close disposes it and clears
        /// the field, so only one transaction is tracked per connection.
        /// </summary>
        private MySQLTransaction _transaction;
        /// <summary>
        /// Receives the license returned by LicenseManager.Validate in the design-time branch of
        /// the constructor. The runtime branch discards Validate's result instead.
        /// </summary>
        private System.ComponentModel.License lob;

        /// <summary>
        /// The getter returns a fixed product string and the setter ignores its value, so the
        /// property only serves designer display through the attached about-box editor.
        /// </summary>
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

        /// <summary>
        /// Private token passed to LicenseManager.LockContext and UnlockContext. It keeps the
        /// temporary license context installed by the constructor from being replaced by other code
        /// while Validate runs.
        /// </summary>
        static readonly object licenseManagerLock = new object();

        /// <summary>
        /// Calls LocaleInitializer.P with "en" once per AppDomain, before the first instance is
        /// created or any static member is used.
        /// </summary>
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

        /// <summary>
        /// Cached parsed settings. ConnString fills this field, and ValidateLicense reads its RTK,
        /// so ConnString must have been read (InitializeProperties does this) before
        /// ValidateLicense runs.
        /// </summary>
        internal MySQLConnectionStringBuilder connString = null;
        /// <summary>
        /// Set once any license check in the constructor or in ValidateLicense succeeds. While it
        /// is true, ValidateLicense does nothing further.
        /// </summary>
        private bool rtk_pass = false;
        /// <summary>
        /// Passed by reference to LicenseValidator.a, which may update it. -1 is its value before
        /// any such call.
        /// </summary>
        private int daysLeft = -1;

        /// <summary>
        /// Creates a new MySQLConnection from the given <c>string</c> and runtime key.
        /// </summary>
        public MySQLConnection(string connectionString, string rtk) : base() {
            // The raw string is stored before any license work. ConnString, Open and the pool
            // lookups all key on avg, so it is set even if the license parsing below throws.
            avg = connectionString;
            // Any exception from the OEMKey scan is swallowed. A malformed string therefore falls
            // through to the runtime-key and LicenseManager checks below.
            try {
                // The scan runs only when the string contains "OEMKey" in any letter case, so
                // ordinary connection strings skip the LicenseLocator entirely.
                if (!StringUtil.BH(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
                    LicenseLocator builder = new LicenseLocator(connectionString);
                    // Walks entries from builder.b() until it yields null. Only the first entry
                    // whose r field StringUtil.EX matches "OEMKey" is examined, because the break
                    // below leaves the loop after it whether or not it passed.
                    for (; ; ) {
                        LicenseRecord ele;
                        if ((ele = builder.b()) == null) { break; }
                        if (StringUtil.EX("OEMKey", ele.r)) {
                            string oemKey = ele.X;
                            if (oemKey != null) {
                                // When LicenseValidator.Y returns true, rtk_pass is set and the
                                // constructor returns at once. Neither the rtk argument nor
                                // LicenseManager is consulted in that case.
                                if (LicenseValidator.Y(oemKey)) {
                                    rtk_pass = true;
                                    return;
                                }
                                // For a rejected key, the current stack trace is written to the
                                // configured log file. Errors while logging are swallowed so they
                                // cannot stop construction.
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
            // An explicitly passed key is stored and checked with LicenseValidator.a. This part
            // lies outside the try, so anything that call throws leaves the constructor; rtk_pass
            // is set only when it returns.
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
                // Design-time branch. Validate runs under the current context without a catch, so
                // a failure throws out of the constructor.
                lob = System.ComponentModel.LicenseManager.Validate(typeof(MySQLConnection), this);
            }
        }

        /// <summary>
        /// Log handlers are kept in the base field A. When the last handler is removed and a
        /// session exists, a null LogHandler is also passed to avf.S.
        /// </summary>
        public event CDataConnectionBase.LogEventHandler Log {
            add { A += value; }
            remove {
                A -= value;
                if (A == null && avf != null) {
                    avf.S((LogHandler)null);
                }
            }
        }
        
		/// <summary>
		/// Schema and row handlers are kept in separate base fields, B and j, and combined or
		/// removed with Delegate.Combine and Delegate.Remove.
		/// </summary>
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
            // A non-empty rtk is returned unchanged. Otherwise a key is requested from
            // LicenseValidator.E and cached in rtk; a thrown exception or a null result reads as
            // an empty string.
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
            // Null or empty values are ignored, so an unset designer property cannot erase a key.
            // The single value "-" is first stored and then cleared, leaving rtk null.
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
            // True only when LicenseValidator.O returns 0 for the current rtk. Any other return
            // code reads as false.
            get {
                int flag = LicenseValidator.O(15, rtk);
                if (flag == 0) {
                    return true;
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// While connString is null, a pooled ConnectionInfo for avg supplies its builder from
        /// field w when it has one; otherwise a new builder is parsed from avg. Once connString is
        /// set, every read parses avg into a fresh builder, so a later ConnectionString assignment
        /// is reflected.
        /// </summary>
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
			// Reads back through ConnString, so the text returned is the builder's normalized form
			// rather than necessarily the exact string that was assigned.
			get { 
				MySQLConnectionStringBuilder builder = (MySQLConnectionStringBuilder) this.ConnString;
				string ret = builder.ConnectionString;
				return ret; 
			}
			// Calls base.x() before replacing avg. The cached builder is not cleared here, but
			// ConnString parses the new avg on its next read.
			set {
				base.x();
				avg = value;
			}
		}

        /// <summary>
        /// Calls Initialize on first access. Reading ConnectionTimeout or Database on a closed
        /// connection therefore builds a session to answer.
        /// </summary>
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
            // Returns the product name from ProviderInfo, not a host taken from the connection
            // settings.
            get {
                string server = ProviderInfo.ProductName;
                return server;
            }
        }

        /// <summary>
        /// Routes the base factory hook to the shared MySQLProviderFactory.Instance.
        /// </summary>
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
            // A fixed provider build string; nothing is read from the server.
            get {
                string ver = "21.0.8091.0";
                return ver;
            }
        }

        /// <summary>
        /// Indicates the state of the connection, either Open or Closed.
        /// </summary>
        public override System.Data.ConnectionState State {
            // Closed whenever no session exists or avf.P() returns false. Unlike DataConnection,
            // reading State never creates a session.
            get {
                System.Data.ConnectionState state = (this.avf == null) || (!this.avf.P())?System.Data.ConnectionState.Closed:System.Data.ConnectionState.Open;
                return state;
            }
        }

        /// <summary>
        /// Base-class hook that forwards to the typed BeginTransaction.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel) {
            DbTransaction transaction = this.BeginTransaction(isolationLevel);
            return transaction;
        }

        /// <summary>
        /// Static: the function is handed to FunctionRegistry.x and is not tied to any connection
        /// instance.
        /// </summary>
        public static void RegisterFunction(global::EvdeFen.Sql.IFunction function) {
            FunctionRegistry.x(function);
        }

		/// <summary>
		///	Begins a database transaction with the specified isolation level.
		/// </summary>
        public MySQLTransaction BeginTransaction(System.Data.IsolationLevel isolationLevel) {
            // Opens the connection on demand, so calling this on a closed connection is allowed.
            try {
                if (this.State != ConnectionState.Open) {
                    this.Open();
                }
                // When the session reports SupportTransaction (false if unknown), the isolation
                // level is passed as its integer enum value to avf.q and avf.E is called before
                // the transaction object is created. For example, ReadCommitted is sent as 4096.
                // Otherwise a MySQLTransaction without an isolation level is returned and no
                // session call is made.
                if (avf.Qd(global::EvdeFen.Sql.DbOptions.SupportTransaction, false)) {
                    avf.q((int)(isolationLevel));
                    avf.E();
                    _transaction = new MySQLTransaction(this, isolationLevel);
                } else {
                    _transaction = new MySQLTransaction(this);
                }
            } catch(Exception e) {
                // Every failure in this method, including one from Open, is rethrown as whatever
                // ErrorTranslator.I returns for it.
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
            // Any tracked transaction is disposed first and the field cleared, so a later Close
            // does not dispose it a second time.
            try {
                if (_transaction != null) {
                    _transaction.Dispose();
                    _transaction = null;
                }
                // The state is captured before base.Close, so StateChange fires only on a real
                // Open-to-Closed transition; closing an already closed connection raises nothing.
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
            // Both command factories return a MySQLCommand with empty text bound to this
            // connection; the caller sets CommandText afterwards.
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
            // Returns at once when already open, so a repeated Open raises no StateChange and
            // touches neither the pool nor the property store.
            if (this.State == System.Data.ConnectionState.Open) { return;  }
            try {
                // Property copying is skipped when the pool already holds a ConnectionInfo for the
                // exact string in avg. A string with no pool entry goes through
                // InitializeProperties before base.Open.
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

        /// <summary>
        /// InitializeProperties fills avh first. Then a NativeSession named by
        /// ProviderInfo.EditionName is created and given avh through U.
        /// </summary>
        internal override void Initialize() {
            this.InitializeProperties();
            avf = new NativeSession(ProviderInfo.EditionName);
            avf.U(avh);
        }

        /// <summary>
        /// Order of checks: an RTK from the parsed settings, or else the session's rtk property,
        /// fills an empty rtk; then an OEMKey session property is tried; only if that did not pass
        /// is LicenseValidator.a run. connString must be non-null here, which holds once ConnString
        /// has been read.
        /// </summary>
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
                        // When the accepted OEMKey matches "DataSync_" through StringUtil.q,
                        // avf.axg is reassigned from avf.df, called with "TrialVersionRowsLimit"
                        // and the current axg.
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
                // Unlike in the constructor, a failure here is not swallowed. The message is
                // logged when a log file is configured, and the bare throw rethrows the original
                // exception with its stack intact.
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

        /// <summary>
        /// Returns the Hashtable produced by the base q() method; this class adds nothing to it.
        /// </summary>
        public System.Collections.Hashtable GetLastResult() {
            System.Collections.Hashtable result = q();
            return result;
        }
        
        public void TestConnection() {
            a();
        }

        /// <summary>
        /// Every value is stored in avh under the key produced by StringUtil.Bp. Names beginning
        /// with "_modify_" are also pushed, converted to strings, to an existing session; for
        /// example, the value 5 is sent as "5".
        /// </summary>
        public void SetConnectionProperty(String name, Object value) {
            avh.S(StringUtil.Bp(name), value);
            if (avf != null && name.StartsWith("_modify_")) {
                avf.SetConnectionProperty(StringUtil.Bp(name), ""+value);
            }
        }

		/// <summary>
		///	Returns the default schema collection.
		/// </summary>
        public override System.Data.DataTable GetSchema() {
            // The parameterless form requests the collection named by SchemaCollections.N. All
            // three overloads end in the base t method.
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
            // DbException passes through unchanged; any other error is converted by
            // ErrorTranslator.I.
            try {
                return t(collection, restrictions);
            } catch (System.Data.Common.DbException) {
                throw;
            } catch (Exception e) {
                throw ErrorTranslator.I(e);
            }
        }

        /// <summary>
        /// Parses the text with ConfigParser and returns whatever the base a(parser) overload
        /// produces.
        /// </summary>
        public string Config(String config) {
            ConfigParser parser = new ConfigParser(config);
            string result = a(parser);
            return result;
        }

        /// <summary>
        /// A null connection is ignored; otherwise the pool entry for that connection's raw string
        /// in avg is cleared.
        /// </summary>
        public static void ClearPool(MySQLConnection connection) {
            if (connection != null) {
                ConnectionPoolManager.m().ClearPool(connection.avg);
            }
        }

        public static void ClearAllPools() {
            ConnectionPoolManager.m().ClearAll();
        }

        /// <summary>
        /// The clone is built from the normalized ConnectionString and the same rtk, so its
        /// constructor runs the license checks again with that key.
        /// </summary>
        public object Clone() {
            object obj = new MySQLConnection(ConnectionString, rtk);
            return obj;
        }

        /// <summary>
        /// A null definition is passed to avf.n as null to clear it; any other value is first
        /// wrapped in a SchemaDefinitionAdapter.
        /// </summary>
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

        /// <summary>
        /// Null is rejected with ArgumentNullException before anything changes. The adapter is
        /// installed through the static ExtendedConnection.t, not on an instance.
        /// </summary>
        public static void SetTokenStoreFactory(object factory) {
            if (factory == null) {
                throw new ArgumentNullException("Cannot assign null token store factory on connection");
            }
            ExtendedConnection.t(new TokenStoreFactoryAdapter(factory));
        }

        #region "helper methods"

        /// <summary>
        /// Each documented setting is copied into avh as a string only when its key is absent, so
        /// values placed earlier by SetConnectionProperty or a previous call take precedence over
        /// the connection string. Keys pass through StringUtil.Bp both for lookup and for storage,
        /// so the check matches the stored form.
        /// </summary>
        private void InitializeProperties() {
            MySQLConnectionStringBuilder connectionString = (MySQLConnectionStringBuilder) ConnString;
			// Example: after SetConnectionProperty("Port", 3307), the Port line below is skipped
			// and avh keeps 3307 even if the string says Port=3306.
			if(!avh.ContainsKey(StringUtil.Bp("AllowUserVariables"))) { avh.S(StringUtil.Bp("AllowUserVariables"), connectionString.AllowUserVariables.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("AuthScheme"))) { avh.S(StringUtil.Bp("AuthScheme"), connectionString.AuthScheme.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("AzureTenant"))) { avh.S(StringUtil.Bp("AzureTenant"), connectionString.AzureTenant.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("BrowsableSchemas"))) { avh.S(StringUtil.Bp("BrowsableSchemas"), connectionString.BrowsableSchemas.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Characterset"))) { avh.S(StringUtil.Bp("Characterset"), connectionString.Characterset.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("ConnectionLifeTime"))) { avh.S(StringUtil.Bp("ConnectionLifeTime"), connectionString.ConnectionLifeTime.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Database"))) { avh.S(StringUtil.Bp("Database"), connectionString.Database.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Domain"))) { avh.S(StringUtil.Bp("Domain"), connectionString.Domain.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("FirewallPassword"))) { avh.S(StringUtil.Bp("FirewallPassword"), connectionString.FirewallPassword.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("FirewallPort"))) { avh.S(StringUtil.Bp("FirewallPort"), connectionString.FirewallPort.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("FirewallServer"))) { avh.S(StringUtil.Bp("FirewallServer"), connectionString.FirewallServer.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("FirewallType"))) { avh.S(StringUtil.Bp("FirewallType"), connectionString.FirewallType.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("FirewallUser"))) { avh.S(StringUtil.Bp("FirewallUser"), connectionString.FirewallUser.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("InitiateOAuth"))) { avh.S(StringUtil.Bp("InitiateOAuth"), connectionString.InitiateOAuth.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("IntegratedUser"))) { avh.S(StringUtil.Bp("IntegratedUser"), connectionString.IntegratedUser.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Location"))) { avh.S(StringUtil.Bp("Location"), connectionString.Location.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Logfile"))) { avh.S(StringUtil.Bp("Logfile"), connectionString.Logfile.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("LogModules"))) { avh.S(StringUtil.Bp("LogModules"), connectionString.LogModules.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("MaxLogFileCount"))) { avh.S(StringUtil.Bp("MaxLogFileCount"), connectionString.MaxLogFileCount.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("MaxLogFileSize"))) { avh.S(StringUtil.Bp("MaxLogFileSize"), connectionString.MaxLogFileSize.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("MaxRows"))) { avh.S(StringUtil.Bp("MaxRows"), connectionString.MaxRows.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("NTLMVersion"))) { avh.S(StringUtil.Bp("NTLMVersion"), connectionString.NTLMVersion.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("OAuthAccessToken"))) { avh.S(StringUtil.Bp("OAuthAccessToken"), connectionString.OAuthAccessToken.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("OAuthClientId"))) { avh.S(StringUtil.Bp("OAuthClientId"), connectionString.OAuthClientId.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("OAuthClientSecret"))) { avh.S(StringUtil.Bp("OAuthClientSecret"), connectionString.OAuthClientSecret.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("OAuthExpiresIn"))) { avh.S(StringUtil.Bp("OAuthExpiresIn"), connectionString.OAuthExpiresIn.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("OAuthSettingsLocation"))) { avh.S(StringUtil.Bp("OAuthSettingsLocation"), connectionString.OAuthSettingsLocation.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("OAuthTokenTimestamp"))) { avh.S(StringUtil.Bp("OAuthTokenTimestamp"), connectionString.OAuthTokenTimestamp.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("OAuthVerifier"))) { avh.S(StringUtil.Bp("OAuthVerifier"), connectionString.OAuthVerifier.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Other"))) { avh.S(StringUtil.Bp("Other"), connectionString.Other.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Password"))) { avh.S(StringUtil.Bp("Password"), connectionString.Password.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("PoolIdleTimeout"))) { avh.S(StringUtil.Bp("PoolIdleTimeout"), connectionString.PoolIdleTimeout.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("PoolMaxSize"))) { avh.S(StringUtil.Bp("PoolMaxSize"), connectionString.PoolMaxSize.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("PoolMinSize"))) { avh.S(StringUtil.Bp("PoolMinSize"), connectionString.PoolMinSize.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("PoolWaitTime"))) { avh.S(StringUtil.Bp("PoolWaitTime"), connectionString.PoolWaitTime.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Port"))) { avh.S(StringUtil.Bp("Port"), connectionString.Port.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("ProxyAuthScheme"))) { avh.S(StringUtil.Bp("ProxyAuthScheme"), connectionString.ProxyAuthScheme.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("ProxyAutoDetect"))) { avh.S(StringUtil.Bp("ProxyAutoDetect"), connectionString.ProxyAutoDetect.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("ProxyExceptions"))) { avh.S(StringUtil.Bp("ProxyExceptions"), connectionString.ProxyExceptions.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("ProxyPassword"))) { avh.S(StringUtil.Bp("ProxyPassword"), connectionString.ProxyPassword.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("ProxyPort"))) { avh.S(StringUtil.Bp("ProxyPort"), connectionString.ProxyPort.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("ProxyServer"))) { avh.S(StringUtil.Bp("ProxyServer"), connectionString.ProxyServer.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("ProxySSLType"))) { avh.S(StringUtil.Bp("ProxySSLType"), connectionString.ProxySSLType.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("ProxyUser"))) { avh.S(StringUtil.Bp("ProxyUser"), connectionString.ProxyUser.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("QueryPassthrough"))) { avh.S(StringUtil.Bp("QueryPassthrough"), connectionString.QueryPassthrough.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Readonly"))) { avh.S(StringUtil.Bp("Readonly"), connectionString.Readonly.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("RTK"))) { avh.S(StringUtil.Bp("RTK"), connectionString.RTK.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Server"))) { avh.S(StringUtil.Bp("Server"), connectionString.Server.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("ServerTimeZone"))) { avh.S(StringUtil.Bp("ServerTimeZone"), connectionString.ServerTimeZone.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSHAuthMode"))) { avh.S(StringUtil.Bp("SSHAuthMode"), connectionString.SSHAuthMode.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSHClientCert"))) { avh.S(StringUtil.Bp("SSHClientCert"), connectionString.SSHClientCert.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSHClientCertPassword"))) { avh.S(StringUtil.Bp("SSHClientCertPassword"), connectionString.SSHClientCertPassword.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSHClientCertSubject"))) { avh.S(StringUtil.Bp("SSHClientCertSubject"), connectionString.SSHClientCertSubject.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSHClientCertType"))) { avh.S(StringUtil.Bp("SSHClientCertType"), connectionString.SSHClientCertType.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSHPassword"))) { avh.S(StringUtil.Bp("SSHPassword"), connectionString.SSHPassword.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSHPort"))) { avh.S(StringUtil.Bp("SSHPort"), connectionString.SSHPort.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSHServer"))) { avh.S(StringUtil.Bp("SSHServer"), connectionString.SSHServer.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSHServerFingerprint"))) { avh.S(StringUtil.Bp("SSHServerFingerprint"), connectionString.SSHServerFingerprint.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSHUser"))) { avh.S(StringUtil.Bp("SSHUser"), connectionString.SSHUser.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSLClientCert"))) { avh.S(StringUtil.Bp("SSLClientCert"), connectionString.SSLClientCert.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSLClientCertPassword"))) { avh.S(StringUtil.Bp("SSLClientCertPassword"), connectionString.SSLClientCertPassword.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSLClientCertSubject"))) { avh.S(StringUtil.Bp("SSLClientCertSubject"), connectionString.SSLClientCertSubject.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSLClientCertType"))) { avh.S(StringUtil.Bp("SSLClientCertType"), connectionString.SSLClientCertType.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("SSLServerCert"))) { avh.S(StringUtil.Bp("SSLServerCert"), connectionString.SSLServerCert.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Tables"))) { avh.S(StringUtil.Bp("Tables"), connectionString.Tables.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Timeout"))) { avh.S(StringUtil.Bp("Timeout"), connectionString.Timeout.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("UseConnectionPooling"))) { avh.S(StringUtil.Bp("UseConnectionPooling"), connectionString.UseConnectionPooling.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("User"))) { avh.S(StringUtil.Bp("User"), connectionString.User.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("UseSSH"))) { avh.S(StringUtil.Bp("UseSSH"), connectionString.UseSSH.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("UseSSL"))) { avh.S(StringUtil.Bp("UseSSL"), connectionString.UseSSL.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Verbosity"))) { avh.S(StringUtil.Bp("Verbosity"), connectionString.Verbosity.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("Views"))) { avh.S(StringUtil.Bp("Views"), connectionString.Views.ToString());	}
			if(!avh.ContainsKey(StringUtil.Bp("ZeroDatesToNull"))) { avh.S(StringUtil.Bp("ZeroDatesToNull"), connectionString.ZeroDatesToNull.ToString());	}
            // Undocumented properties are written last and without the ContainsKey check. They
            // overwrite any earlier value under the same key, including one set by
            // SetConnectionProperty.
            foreach (KeyValuePair<string, string> kvp in connectionString.UndocumentedProperties) {
                avh.S(StringUtil.Bp(kvp.Key), kvp.Value);
            }
		}
        #endregion

    }

}
