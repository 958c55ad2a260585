using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing.Design;
using System.Threading;
using System.Transactions;
using EvdeFen.Sql;
using cos210O;

namespace System.Data.CData.MicrosoftProject {
  /// <summary>
  /// A connection to CData MicrosoftProject.
  /// </summary>
  /// <example>
  /// Connection conn = new Connection("User=admin;Password=secret");
  /// conn.Open();
  /// Command cmd = new Command("SELECT * FROM Customers", conn);
  /// Reader rdr = cmd.ExecuteReader();
  /// while( rdr.Read() ) {
  /// 	System.Diagnostics.Debug.WriteLine(rdr["Name"]);
  /// }
  /// rdr.Close();
  /// conn.Close();
  /// </example>
  [System.ComponentModel.Designer("System.Data.CData.MicrosoftProject.MicrosoftProjectConnectionDesigner, System.Data.CData.MicrosoftProject.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  [System.ComponentModel.ToolboxItem("System.Data.CData.MicrosoftProject.MicrosoftProjectConnectionToolboxItem, System.Data.CData.MicrosoftProject.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  [System.ComponentModel.LicenseProviderAttribute(typeof(MicrosoftProjectConnectionExtraValues))]
  public class MicrosoftProjectConnection : oq, System.Data.IDbConnection, System.ICloneable {
  #region Fields
    string rtk;
    MicrosoftProjectTransaction _transaction;

    License lob;
    static readonly object licenseManagerLock = new object();
  #endregion
  #region Properties
    [ParenthesizePropertyName(true)]
    [Editor(typeof(AboutMicrosoftProjectConnectionTypeEditor), typeof(UITypeEditor))]
    [Description("Information about the component. Click to visit the product web page.")]
    [DefaultValue("CData ADO.NET Provider for Microsoft Project 2021 - www.cdata.example")]
    public string About {
      get {
        // The getter always returns this fixed text and the setter ignores input, so the property
        // only exists for display.
        string __retVal = "CData ADO.NET Provider for Microsoft Project 2021 [Build 8091]";
        return __retVal;
      }
      set { }
    }
  #endregion
    /// <summary>
    /// Runs once per process, before any instance or static member is used.
    /// </summary>
    static MicrosoftProjectConnection() {
      BR.H("en");
    }

  #region Constructors
    /// <summary>
    /// Creates a new MicrosoftProjectConnection with no connection string.
    /// </summary>
    public MicrosoftProjectConnection() : this("") { }

    /// <summary>
    /// Finalizes the MicrosoftProjectConnection.
    /// </summary>
    ~MicrosoftProjectConnection() {
    }

    /// <summary>
    /// Creates a new MicrosoftProjectConnection with a given connection string.
    /// </summary>
    /// <param name="settings">The connection string.</param>
    public MicrosoftProjectConnection(MicrosoftProjectConnectionStringBuilder settings) : this(settings.ConnectionString, null) { }

    /// <summary>
    /// Creates a new MicrosoftProjectConnection with a given connection string.
    /// </summary>
    /// <param name="settings">The connection string.</param>
    /// <param name="rtk">The runtime key for the component can be specified by the optional parameter.</param>
    public MicrosoftProjectConnection(MicrosoftProjectConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) { }
    /// <summary>
    /// Creates a new MicrosoftProjectConnection with a given connection string.
    /// </summary>
    /// <param name="connectionString">The connection string.</param>
    public MicrosoftProjectConnection(string connectionString) : this(connectionString, null) { }
    internal MicrosoftProjectConnectionStringBuilder connString = null;
    bool rtk_pass = false;
    int daysLeft = -1;
    /// <summary>
    /// Creates a new MicrosoftProjectConnection with a given connection string.
    /// </summary>
    /// <param name="connectionString">The connection string.</param>
    /// <param name="rtk">The runtime key for the component can be specified by the optional parameter.</param>
    public MicrosoftProjectConnection(string connectionString, string rtk) {
      // The raw connection string is stored before any licence work, so pool lookups and
      // ConnString can use it even when the OEM path returns early.
      this.avr = connectionString;

      try {
        // Cheap substring test first, so the connection string is only parsed into properties when
        // an OEMKey entry can be present at all.
        if (!String.IsNullOrEmpty(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
          WI connectionPropertiesss = new WI(connectionString);
          Wf property;
          while ((property = connectionPropertiesss.Q()) != null) {
            if (Bc.DY("OEMKey", property.q)) {
              string oemKey = property.v;
              if (oemKey != null)
              {
                if (UBI.D(oemKey)) { 
                  rtk_pass = true;
                  // An accepted OEM key skips both the runtime-key and LicenseManager checks
                  // below, since returning here leaves the constructor.
                  return;
                } else if (!Bc.EE(avq.GetConnectionProperty("logfile"))) {
                  try {
                    UI.J(avq.GetConnectionProperty("logfile")).T(0, "Error validating license: " + Environment.StackTrace);
                  }
                  catch (Exception) { }
                }
              }
              // Only the first OEMKey property is considered; later duplicates are never read.
              break;
            }
          }
        }
      } catch (Exception) { }

      // An explicit runtime key takes priority over LicenseManager; if UBI.L throws, construction
      // fails instead of continuing unlicensed.
      if (rtk != null) {
        this.rtk = rtk;
        UBI.L(14, typeof(MicrosoftProjectConnection), rtk, ref daysLeft);
        rtk_pass = true;
      } else if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime) {
        bool initialized = false;
        try
        {
          // The LicenseManager type itself is the lock so that swapping its CurrentContext cannot
          // interleave with another thread doing the same; "initialized" records whether the lock
          // was really taken, so the finally exits only a monitor this thread holds.
          Monitor.Enter(typeof(LicenseManager), ref initialized);
          LicenseContext orgLicenseContext = LicenseManager.CurrentContext;
          try {
            // The custom context is installed only for the duration of Validate; any exception
            // from validation is swallowed here, so a failed runtime check does not stop
            // construction.
            LicenseManager.CurrentContext = new UBx();
            LicenseManager.LockContext(licenseManagerLock);
            LicenseManager.Validate(typeof(MicrosoftProjectConnection), this);
          }
          catch (Exception) { } finally {
            // Unlock must come before the original context is restored, because a locked
            // LicenseManager refuses changes to CurrentContext.
            LicenseManager.UnlockContext(licenseManagerLock);
            LicenseManager.CurrentContext = orgLicenseContext;
          }
        }
        finally { if (initialized) { Monitor.Exit(typeof(LicenseManager)); } }
      } else {
        // Outside runtime mode, Validate throws on failure, so design-time construction without a
        // licence raises an exception.
        lob = LicenseManager.Validate(typeof(MicrosoftProjectConnection), this);
      }
    }
  #endregion
  #region Methods
    public event oq.HW Log {
      add {
        // Log handlers are stored in the base class field; removing the last one also detaches
        // logging from the data connection.
        base.w += value;
      }
      remove {
        base.w -= value;
        if (w == null && avq != null)
          avq.c((hW)null);
      }
    }
    public event SyncTransformEventHandler SyncTransformSchema {
      add {
        // Schema and row transform handlers are kept as combined delegates; removing one that was
        // never added changes nothing.
        I = Delegate.Combine(I, value);
      }
      remove {
        I = Delegate.Remove(I, value);
      }
    }
    public event SyncTransformEventHandler SyncTransformRow {
      add {
        avp = Delegate.Combine(avp, value);
      }
      remove {
        avp = Delegate.Remove(avp, value);
      }
    }

    [Category("MicrosoftProject")]
    [Description("Runtime license key (derived automatically from the development license).")]
    [DefaultValue("")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public string RuntimeLicense {
      get {
        // A key set explicitly or taken from the saved licence is returned as is, without deriving
        // one.
        if(rtk != null && rtk.Length > 0) return rtk;
        try{
          int daysLeft = 0;
          rtk = UBI.X(14, typeof(MicrosoftProjectConnection), ref daysLeft);
        }	catch (Exception) { } 
        // Never returns null; an unavailable key is reported as an empty string.
        return (rtk == null) ? "" : rtk;
      }
      set {
        // Null or empty values leave the stored key untouched; the single character "-" is the
        // only way to clear it.
        if (value != null && value.Length > 0) rtk = value;
        if ("-".Equals(value)) rtk = null;
      }
    }

    public bool CheckRuntimeLicense {
      get {
        int tmpDaysLeft = UBI.p(14, rtk);
        // True only when UBI.p reports exactly zero days left for the current key.
        return (tmpDaysLeft == 0);
      }
    }
    /// <summary>
    /// Gets the ConnectionStringBuilder for this MicrosoftProjectConnection.
    /// </summary>
    internal override DbConnectionStringBuilder ConnString {
      get
      {
        // Only when no builder is cached does this consult the pool for settings already parsed
        // for the same string.
        if (this.connString == null)
        {
          Wm options = fU.X().W(avr);
          if (options != null && options.bcy != null)
          {
            connString = (MicrosoftProjectConnectionStringBuilder)options.bcy;
            return connString;
          }

          connString = new MicrosoftProjectConnectionStringBuilder(avr);
          return connString;
        }

        // Once a builder exists, a fresh one is built from avr on every access, so a
        // ConnectionString change is always reflected.
        connString = new MicrosoftProjectConnectionStringBuilder(avr);
        return connString;
      }
    }

    /// <summary>
    /// The connection string for this connection.
    /// </summary>
    [DefaultValue("")]
    public override string ConnectionString {
      get { return this.ConnString.ConnectionString; }
      set {
        // p() runs before the new string is stored, so it acts while the old settings are still
        // current.
        p();
        avr = value;
      }
    }
    /// <summary>
    /// The DataConnection instance.
    /// </summary>
    internal override ProjectDataConnectionBase DataConnection {
      get {
        // Creating the data connection lazily means reading ConnectionTimeout or Database on a new
        // connection initializes it.
        if (avq == null)
          Initialize();
        return avq;
      }
    }
    /// <summary>
    /// The number of seconds to wait before terminating an attempt to connect to the data source.
    /// </summary>
    public override int ConnectionTimeout{
      get{
        return this.DataConnection.jA();
      }
    }
    /// <summary>
    /// The Provider connects to.
    /// </summary>
    public override string Database {
      get{
        return this.DataConnection.GetCatalogName();
      }
    }
    /// <summary>
    /// The remote source Provider connects to.
    /// </summary>
    public override string DataSource{
      get{
        return UBY.fte;
      }
    }
    /// <summary>
    /// Gets associated ProviderFactory.
    /// </summary>
    protected override DbProviderFactory DbProviderFactory
    {
        get
        {
            return this.ProviderFactory;
        }
    }
    /// <summary>
    /// Gets associated ProviderFactory.
    /// </summary>
    public MicrosoftProjectProviderFactory ProviderFactory
    {
      get
      {
        return MicrosoftProjectProviderFactory.Instance;
      }
    }
    /// <summary>
    /// The Provider version.
    /// </summary>
    public override string ServerVersion {
      get {
        // Fixed version text; it does not come from the remote service.
        return "21.0.8091.0";
      }
    }

    /// <summary>
    /// The state of this MicrosoftProjectConnection.
    /// </summary>
    public override ConnectionState State {
      get {
        // Open only when a data connection exists and reports itself active; a never-initialized
        // connection reads as Closed.
        return (avq == null || !avq.b()) ? ConnectionState.Closed : ConnectionState.Open;
      }
    }

    /// <summary>
    /// Begins a MicrosoftProjectTransaction using the given 
    /// transaction isolation level.
    /// </summary>
    /// <param name="isolationLevel">The isolation level for the transaction
    /// </param>
    /// <returns>A new transaction.</returns>
    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
        return this.BeginTransaction(isolationLevel);
    }

    public static void RegisterFunction(IFunction function) {
      ex.H(function);
    }

    /// <summary>
    /// Begins a MicrosoftProjectTransaction using the given 
    /// transaction isolation level.
    /// </summary>
    /// <param name="isolationLevel">The isolation level for the transaction
    /// </param>
    /// <returns>A new transaction.</returns>
    public  MicrosoftProjectTransaction BeginTransaction(IsolationLevel isolationLevel) {
      try {
        // A transaction opens the connection on demand, so callers need not call Open first.
        if (this.State != System.Data.ConnectionState.Open)
          this.Open();
        // When the data source lacks transaction support, a transaction object is still returned,
        // built without an isolation level.
        if (avq.Bg(DbOptions.SupportTransaction, false)) {
          avq.L((int)isolationLevel);
          ((ProjectDataConnectionBase)avq).H();
          this._transaction = new MicrosoftProjectTransaction(this, isolationLevel);
        } else _transaction = new MicrosoftProjectTransaction(this);
      } catch (Exception ex) {
        // Every failure is rewrapped by ErrorFactory.E, including failures from the implicit Open.
        throw ErrorFactory.E(ex);
      }
      return _transaction;
    }
    /// <summary>
    /// Application cannot be able to call this method.
    /// </summary>
    /// <param name="transaction">Transaction.</param>
    public override void EnlistTransaction(System.Transactions.Transaction transaction){
    }

    /// <summary>
    /// Not supported.
    /// </summary>
    public override void ChangeDatabase(string databaseName) {
    }

    /// <summary>
    /// Closes the Driver.
    /// No exception is thrown if the connection is already closed.
    /// </summary>
    public override void Close() {
      try{
        // The pending transaction is disposed before the connection closes, so it never outlives
        // its session.
        if (_transaction != null) {
          _transaction.Dispose();
          _transaction = null;
        }
        ConnectionState oldState = State;
        base.Close();
        // StateChange fires only for a real transition; closing an already closed connection
        // raises no event.
        if (oldState != State)
          OnStateChange(new StateChangeEventArgs(oldState, State));
      }catch (Exception ex){
        throw ErrorFactory.E(ex);
      }
    }
    /// <summary>
    /// Creates a MicrosoftProjectCommand and sets its Connection property.
    /// </summary>
    /// <returns>A MicrosoftProjectCommand object.</returns>
    protected override DbCommand CreateDbCommand() {
      // Commands start with empty text and are bound to this connection.
      return new MicrosoftProjectCommand("", this);
    }
    /// <summary>
    /// Creates a MicrosoftProjectCommand and sets its Connection property.
    /// </summary>
    /// <returns>A MicrosoftProjectCommand object.</returns>
    public new MicrosoftProjectCommand CreateCommand() {
      return new MicrosoftProjectCommand("", this);
    }
    /// <summary>
    /// Opens a connection to CData MicrosoftProject using the
    /// ConnectionString provide.
    /// </summary>
    /// <exception cref="ArgumentException">
    /// A connection string was not specified.
    /// </exception>
    /// <exception cref="System.Data.Common.DbException">
    /// Account is locked out - or -
    /// An account with the given login name already exists - or -
    /// A bad connection string argument was specified - or -
    /// Two connection string keys were designated as equivalent.
    /// </exception>
    /// <exception cref="Exception">
    /// Connection already exists, you can have only one open connection at a
    /// time - or -
    /// Authentication failed - or -
    /// The remote host did not respond to a ping request - or -
    /// There were no open ports available to use to connect to the remote
    /// host - or -
    /// There was a problem connecting to the remote host or the MicrosoftProject
    /// service
    /// might not be running.
    /// </exception>
    /// <exception cref="System.NullReferenceException">
    /// The connection string is nonexistent.
    /// </exception>
    public override void Open() {
      // Calling Open on an open connection is a no-op and raises no StateChange.
      if (this.State == System.Data.ConnectionState.Open)
        return;
      try {
        // A pooled entry for this exact string already carries its settings, so properties are
        // copied from the string only when none is pooled.
        Wm options = fU.X().W(avr);
        if (options == null) 
            this.InitializeProperties();
      
        ConnectionState oldState = State;
        base.Open();
        if (oldState != State)
          OnStateChange(new StateChangeEventArgs(oldState, State));
      } catch (ArgumentException) {
        throw;
      } catch (System.Data.Common.DbException) {
        throw;
      } catch (Exception ex) {
        throw ErrorFactory.E(ex);
      }
    }

    internal override void Initialize() {
      // Properties must be filled before the data connection is created, because the new object is
      // handed the same property store.
      this.InitializeProperties();
      avq = new ProjectDataConnection(UBY.L);
      avq.p(avs);
    }
    internal void H() {
      // Runs only until a check succeeds; once rtk_pass is set, later calls skip all licence work.
      if (!rtk_pass) {
        // A key passed to the constructor wins over one from the builder; the builder's RTK is
        // used only when none was given.
        if (!String.IsNullOrEmpty(connString.RTK) && String.IsNullOrEmpty(rtk))
          rtk = connString.RTK;
        // Last fallback is the property already stored on the data connection, so avq must exist
        // before this method is called.
        if(String.IsNullOrEmpty(rtk))
          rtk = avq.GetConnectionProperty("rtk");

        string oemKey = avq.GetConnectionProperty("OEMKey");
        if (!Bc.EE(oemKey)) {
          if (UBI.D(oemKey)) {
            rtk_pass = true;
            // The third argument is passed as false, so this branch depends only on the key
            // starting with the given prefix under Bc.p's rules.
            if (Bc.p(oemKey, "DataSync_", false)) {
              // The current row limit is passed as the default, so it stays unchanged when the
              // property is absent.
              avq.axn = avq.gj("TrialVersionRowsLimit", avq.axn);
            }
          }
          else {
            string logfile = avq.GetConnectionProperty("logfile");
            if (!Bc.EE(logfile)) {
              try {
                UI.J(logfile).T(0, "Error validating license: " + Environment.StackTrace);
              }
              catch (Exception) { }
            }
          }
        }

        // Reached when there was no OEM key or it was rejected; the runtime key is then the only
        // remaining check.
        if (!rtk_pass) {
          try {
            UBI.L(14, typeof(MicrosoftProjectConnection), rtk, ref daysLeft);
            rtk_pass = true;
          } catch (Exception ex) {
            string logfile = avq.GetConnectionProperty("logfile");
            if (!Bc.EE(logfile)) {
              try {
                UI.J(logfile).T(0, "Error validating license: " + ex.Message);
              }
              catch (Exception) { }
            }
            // The log write is best effort, but the original exception is rethrown so the caller
            // still sees the licence failure.
            throw;
          }
        }
      }
    }
    /// <summary>
    /// Returns the retrun values from the last statement executed.
    /// </summary>
    /// <returns>A Hashtable containing the return values</returns>
    public Hashtable GetLastResult() {
      return m();
    }

    /// <summary>
    /// Tests the connection.
    /// </summary>
    public void TestConnection() {
      J();
    }

    /// <summary>
    /// Sets the value of the connection property given.
    /// </summary>
    /// <param name="name">The name of the passed in property.</param>
    /// <param name="value">The value of the passed in property.</param>
    public void SetConnectionProperty(string name, object value) {
      avs.a(Bc.hg(name), value);
      // Every property goes into the local store, but only names starting with "_modify_" are also
      // pushed to a live data connection; others wait for the next initialization.
      if (avq != null && name.StartsWith("_modify_"))
        avq.SetConnectionProperty(Bc.hg(name), value + "");
    }

    public override DataTable GetSchema() {
      // With no collection given, the default collection from Kh.B is used.
      return this.GetSchema(Kh.B);
    }
    /// <summary>
    /// Returns schema information for the data source of this 
    /// <see cref="MicrosoftProjectConnection"/>.
    /// </summary>
    public override DataTable GetSchema(string collection) {
      return this.GetSchema(collection, null);
    }
    /// <summary>
    /// Returns schema information for the data source of this
    /// <see cref="MicrosoftProjectConnection"/> using the specified string for the 
    /// schema name.
    /// </summary>
    /// <param name="collection">Specifies the name of the schema to return.</param>
    /// <param name="restrictions">Specifies a set of restriction values for the requested schema.</param>
    public override DataTable GetSchema(string collection, string[] restrictions) {
      try {
        // DbException passes through unchanged; other failures are rewrapped.
        return this.H(collection, restrictions);
      } catch (System.Data.Common.DbException) {
        throw;
      } catch (Exception ex) {
        throw ErrorFactory.E(ex);
      }
    }

    public string Config(string config) {
      ConfigOperation qo = new ConfigOperation(config);
      return this.E(qo);
    }
    /// <summary>
    /// Drops a connection from the connection pool.
    /// </summary>
    /// <param name="connection">The MicrosoftProjectConnection to be used as a guide for which connection pool to clear.</param>
    public static void ClearPool(MicrosoftProjectConnection connection){
      // A null connection is ignored; the pool is chosen by the raw connection string, so two
      // strings differing only in spacing or order name different pools.
      if (connection != null)
        fU.X().ClearPool(connection.avr);
    }
    /// <summary>
    /// Drops all connections from the connection pool.
    /// </summary>
    public static void ClearAllPools() {
      fU.X().ClearAll();
    }

    /// <summary>
    /// Clone current MicrosoftProject connection.
    /// </summary>
    public object Clone() {
      // The clone gets the same connection string and runtime key, but starts closed with its own
      // licence check.
      return new MicrosoftProjectConnection(ConnectionString, this.rtk);
    }

    public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
      // Passing null clears any custom schema definition; otherwise it is wrapped before being
      // handed on.
      if (avq == null)
        Initialize();
      if (schemaDefinition == null)
        avq.HO(null);
      else
        avq.HO(new SchemaDefinitionAdapter(schemaDefinition));
    }

    public List<SQLWarning> GetWarnings() {
      // Always returns null, not an empty list.
      return null;
    }
    public void ClearWarnings() {

    }

    public static void SetTokenStoreFactory(object factory) {
        if (factory == null)
        {
            // The message is passed where ArgumentNullException expects a parameter name.
            throw new ArgumentNullException("Cannot assign null token store factory on connection");
        }

        // The factory is set through a static on ProjectDataConnectionBase, so it affects every connection in the
        // process, not just one.
        ProjectDataConnectionBase.X(new ID(factory));
    }
  #endregion
  #region Private Methods
    /// <summary>
    /// Initializes the ConnectionProperties of this MicrosoftProjectConnection based
    ///  on it's ConnectionString.
    /// </summary>
    private void InitializeProperties() {
      // Each setting is copied only when absent, so values already set with SetConnectionProperty
      // take precedence over the connection string.
      MicrosoftProjectConnectionStringBuilder connectionString = (MicrosoftProjectConnectionStringBuilder)this.ConnString;
      if(!avs.ContainsKey(Bc.hg("AuthCookie"))) {
        avs.a(Bc.hg("AuthCookie"), connectionString.AuthCookie.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("AuthScheme"))) {
        avs.a(Bc.hg("AuthScheme"), connectionString.AuthScheme.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("AutoCache"))) {
        avs.a(Bc.hg("AutoCache"), connectionString.AutoCache.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("BrowsableSchemas"))) {
        avs.a(Bc.hg("BrowsableSchemas"), connectionString.BrowsableSchemas.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("CacheConnection"))) {
        avs.a(Bc.hg("CacheConnection"), connectionString.CacheConnection.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("CacheLocation"))) {
        avs.a(Bc.hg("CacheLocation"), connectionString.CacheLocation.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("CacheMetadata"))) {
        avs.a(Bc.hg("CacheMetadata"), connectionString.CacheMetadata.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("CacheProvider"))) {
        avs.a(Bc.hg("CacheProvider"), connectionString.CacheProvider.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("CacheTolerance"))) {
        avs.a(Bc.hg("CacheTolerance"), connectionString.CacheTolerance.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("CallbackURL"))) {
        avs.a(Bc.hg("CallbackURL"), connectionString.CallbackURL.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("ConnectionLifeTime"))) {
        avs.a(Bc.hg("ConnectionLifeTime"), connectionString.ConnectionLifeTime.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("FirewallPassword"))) {
        avs.a(Bc.hg("FirewallPassword"), connectionString.FirewallPassword.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("FirewallPort"))) {
        avs.a(Bc.hg("FirewallPort"), connectionString.FirewallPort.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("FirewallServer"))) {
        avs.a(Bc.hg("FirewallServer"), connectionString.FirewallServer.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("FirewallType"))) {
        avs.a(Bc.hg("FirewallType"), connectionString.FirewallType.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("FirewallUser"))) {
        avs.a(Bc.hg("FirewallUser"), connectionString.FirewallUser.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("InitiateOAuth"))) {
        avs.a(Bc.hg("InitiateOAuth"), connectionString.InitiateOAuth.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("Location"))) {
        avs.a(Bc.hg("Location"), connectionString.Location.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("Logfile"))) {
        avs.a(Bc.hg("Logfile"), connectionString.Logfile.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("LogModules"))) {
        avs.a(Bc.hg("LogModules"), connectionString.LogModules.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("MaxLogFileCount"))) {
        avs.a(Bc.hg("MaxLogFileCount"), connectionString.MaxLogFileCount.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("MaxLogFileSize"))) {
        avs.a(Bc.hg("MaxLogFileSize"), connectionString.MaxLogFileSize.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("MaxRows"))) {
        avs.a(Bc.hg("MaxRows"), connectionString.MaxRows.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("OAuthAccessToken"))) {
        avs.a(Bc.hg("OAuthAccessToken"), connectionString.OAuthAccessToken.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("OAuthClientId"))) {
        avs.a(Bc.hg("OAuthClientId"), connectionString.OAuthClientId.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("OAuthClientSecret"))) {
        avs.a(Bc.hg("OAuthClientSecret"), connectionString.OAuthClientSecret.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("OAuthExpiresIn"))) {
        avs.a(Bc.hg("OAuthExpiresIn"), connectionString.OAuthExpiresIn.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("OAuthRefreshToken"))) {
        avs.a(Bc.hg("OAuthRefreshToken"), connectionString.OAuthRefreshToken.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("OAuthSettingsLocation"))) {
        avs.a(Bc.hg("OAuthSettingsLocation"), connectionString.OAuthSettingsLocation.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("OAuthTokenTimestamp"))) {
        avs.a(Bc.hg("OAuthTokenTimestamp"), connectionString.OAuthTokenTimestamp.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("OAuthVerifier"))) {
        avs.a(Bc.hg("OAuthVerifier"), connectionString.OAuthVerifier.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("Offline"))) {
        avs.a(Bc.hg("Offline"), connectionString.Offline.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("Other"))) {
        avs.a(Bc.hg("Other"), connectionString.Other.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("Pagesize"))) {
        avs.a(Bc.hg("Pagesize"), connectionString.Pagesize.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("Password"))) {
        avs.a(Bc.hg("Password"), connectionString.Password.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("PoolIdleTimeout"))) {
        avs.a(Bc.hg("PoolIdleTimeout"), connectionString.PoolIdleTimeout.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("PoolMaxSize"))) {
        avs.a(Bc.hg("PoolMaxSize"), connectionString.PoolMaxSize.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("PoolMinSize"))) {
        avs.a(Bc.hg("PoolMinSize"), connectionString.PoolMinSize.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("PoolWaitTime"))) {
        avs.a(Bc.hg("PoolWaitTime"), connectionString.PoolWaitTime.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("ProjectId"))) {
        avs.a(Bc.hg("ProjectId"), connectionString.ProjectId.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("ProxyAuthScheme"))) {
        avs.a(Bc.hg("ProxyAuthScheme"), connectionString.ProxyAuthScheme.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("ProxyAutoDetect"))) {
        avs.a(Bc.hg("ProxyAutoDetect"), connectionString.ProxyAutoDetect.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("ProxyExceptions"))) {
        avs.a(Bc.hg("ProxyExceptions"), connectionString.ProxyExceptions.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("ProxyPassword"))) {
        avs.a(Bc.hg("ProxyPassword"), connectionString.ProxyPassword.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("ProxyPort"))) {
        avs.a(Bc.hg("ProxyPort"), connectionString.ProxyPort.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("ProxyServer"))) {
        avs.a(Bc.hg("ProxyServer"), connectionString.ProxyServer.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("ProxySSLType"))) {
        avs.a(Bc.hg("ProxySSLType"), connectionString.ProxySSLType.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("ProxyUser"))) {
        avs.a(Bc.hg("ProxyUser"), connectionString.ProxyUser.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("PseudoColumns"))) {
        avs.a(Bc.hg("PseudoColumns"), connectionString.PseudoColumns.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("Readonly"))) {
        avs.a(Bc.hg("Readonly"), connectionString.Readonly.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("RTK"))) {
        avs.a(Bc.hg("RTK"), connectionString.RTK.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("Schema"))) {
        avs.a(Bc.hg("Schema"), connectionString.Schema.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("Scope"))) {
        avs.a(Bc.hg("Scope"), connectionString.Scope.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("SSLServerCert"))) {
        avs.a(Bc.hg("SSLServerCert"), connectionString.SSLServerCert.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("SSODomain"))) {
        avs.a(Bc.hg("SSODomain"), connectionString.SSODomain.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("SSOLoginURL"))) {
        avs.a(Bc.hg("SSOLoginURL"), connectionString.SSOLoginURL.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("SSOProperties"))) {
        avs.a(Bc.hg("SSOProperties"), connectionString.SSOProperties.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("State"))) {
        avs.a(Bc.hg("State"), connectionString.State.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("SupportEnhancedSQL"))) {
        avs.a(Bc.hg("SupportEnhancedSQL"), connectionString.SupportEnhancedSQL.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("Tables"))) {
        avs.a(Bc.hg("Tables"), connectionString.Tables.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("Timeout"))) {
        avs.a(Bc.hg("Timeout"), connectionString.Timeout.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("URL"))) {
        avs.a(Bc.hg("URL"), connectionString.URL.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("UseConnectionPooling"))) {
        avs.a(Bc.hg("UseConnectionPooling"), connectionString.UseConnectionPooling.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("User"))) {
        avs.a(Bc.hg("User"), connectionString.User.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("UseSimpleNames"))) {
        avs.a(Bc.hg("UseSimpleNames"), connectionString.UseSimpleNames.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("Verbosity"))) {
        avs.a(Bc.hg("Verbosity"), connectionString.Verbosity.ToString());
      }
      if(!avs.ContainsKey(Bc.hg("Views"))) {
        avs.a(Bc.hg("Views"), connectionString.Views.ToString());
      }

      // Undocumented properties are added last and without the presence test, so they replace any
      // value of the same name.
      foreach(KeyValuePair<string,string> entry in connectionString.UndocumentedProperties) {
        avs.a(Bc.hg(entry.Key), entry.Value);
      }
    }
  #endregion
  }

  /// <summary>
  /// Used internally to manage licenses.
  /// </summary>
  sealed internal class MicrosoftProjectConnectionExtraValues : LicenseProvider
  {
    /// <summary>
    /// Returns null without a context; otherwise the result is never null, even when no key is
    /// found.
    /// </summary>
    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
    {
      int tmpDaysLeft = 0;
      UBA usageKey = null;
      if (null == context)
        return null;
      // At runtime a key saved with the application is preferred; errors while reading it are
      // treated as no saved key.
      if (context.UsageMode == LicenseUsageMode.Runtime) {
        string savedLicenseKey = null;
        try {
          savedLicenseKey = context.GetSavedLicenseKey(type, null);
        }
        catch (Exception) { }
        if (savedLicenseKey != null) {
          // The key gets a trailing NUL character before being encoded with the platform default
          // code page.
          usageKey = new UBA(System.Text.Encoding.Default.GetBytes(savedLicenseKey + "\u0000"));
          MicrosoftProjectConnection connection = (MicrosoftProjectConnection)instance;
          // The saved key is also copied onto the connection so RuntimeLicense reports it later.
          connection.RuntimeLicense = savedLicenseKey;
        }
        if(usageKey != null)
          return usageKey;
      }

      // Outside runtime, or with no saved key, a key is derived and saved so a later runtime run
      // can find it.
      if (usageKey == null) { 
        string usageKeyEncryption = null;
        try{
          usageKeyEncryption = UBI.X(1, type, ref tmpDaysLeft);
        }
        catch(Exception){}
        if(usageKeyEncryption != null)
          context.SetSavedLicenseKey(type, usageKeyEncryption);
      }

      // The fallback licence object carries no key bytes.
      return new UBA(null);
    }
  }
}
