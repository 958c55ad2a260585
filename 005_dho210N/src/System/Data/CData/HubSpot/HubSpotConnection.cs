/*
 * Implements an ADO.NET connection for HubSpot: a connection string is parsed into a
 * HubSpotConnectionStringBuilder, copied into the lowercase-keyed connection_properties table, and
 * handed to a HubSpotDataConnection that the base class opens and closes. Construction runs a
 * license check first: a valid OEMKey in the string ends it early, an explicit runtime key goes to
 * CheckRuntimeKey, and otherwise LicenseManager.Validate runs, which calls
 * HubSpotConnectionExtraValues.GetLicense. ValidateRuntimeLicense can repeat the runtime-key check
 * later, and rtk_pass records a passed check so that it is skipped. Connection strings are first
 * looked up in the PoolManager's DSN entries. InitializeProperties must fill connection_properties
 * before Initialize builds the data connection from them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Drawing.Design;
using System.Collections.Generic;
using EvdeFen.Sql;



namespace System.Data.CData.HubSpot {

/// <summary>
/// A HubSpot Connection object using ADO.NET.
/// </summary>
[LicenseProvider(typeof(HubSpotConnectionExtraValues))]
[ToolboxItem("System.Data.CData.HubSpot.HubSpotConnectionToolboxItem, System.Data.CData.HubSpot.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
[Designer("System.Data.CData.HubSpot.HubSpotConnectionDesigner, System.Data.CData.HubSpot.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
public class HubSpotConnection : CDataConnection, IDbConnection, IDisposable, ICloneable {
  /// <summary>
  /// Runtime key for this connection. It can come from the constructor argument, the RuntimeLicense
  /// setter (also called by GetLicense), a lazy decrypt in the RuntimeLicense getter, or
  /// ValidateRuntimeLicense, and Clone passes it on to the copy.
  /// </summary>
  private string rtk;
  /// <summary>
  /// Most recent transaction returned by BeginTransaction; Close disposes it and sets it back to
  /// null before closing the data connection.
  /// </summary>
  private HubSpotTransaction _transaction;
  /// <summary>
  /// Assigned only in the design-time branch of the constructor, from the result of
  /// LicenseManager.Validate.
  /// </summary>
  private License license;
  /// <summary>
  /// Token for LicenseManager.LockContext and UnlockContext, so the CurrentContext swap in the
  /// constructor can be undone only by code holding this same object.
  /// </summary>
  private static readonly object licenseManagerLock = new object();

    /// <summary>
    /// Property shown in the designer; the getter always builds the text from a fixed build number,
    /// and the setter drops whatever is assigned.
    /// </summary>
    [Editor(typeof(AboutHubSpotConnectionTypeEditor), typeof(UITypeEditor))]
    [Description("Information about the component. Click to visit the product web page.")]
    [ParenthesizePropertyName(true)]
    [DefaultValue("CData ADO.NET Provider for HubSpot 2021 - www.vendor.example")]
  public string About {
    get {
      string version = "8091";
      // With the fixed version this yields "CData ADO.NET Provider for HubSpot 2021 [Build 8091]",
      // which is not the attribute's DefaultValue text.
      return "CData ADO.NET Provider for HubSpot 2021 [Build " + version + "]";
    }
    set {
      //no-op
    }
  }

  /// <summary>
  /// Runs once per application domain, before the first instance or static member is used, so the
  /// locale is set before any connection is built.
  /// </summary>
  static HubSpotConnection() {
    LocaleManager.SetLocale("en");
  }

  /// <summary>
  /// An empty string means the OEMKey scan below is skipped and licensing goes through the
  /// LicenseManager branch, because rtk is null.
  /// </summary>
  public HubSpotConnection() : this("") {
  }

  ~HubSpotConnection() {
  }

  /// <summary>
  /// Uses the builder's serialized ConnectionString with a null runtime key, so the check falls
  /// through to LicenseManager.
  /// </summary>
  public HubSpotConnection(HubSpotConnectionStringBuilder settings) : this(settings.ConnectionString, null) {
  }

  public HubSpotConnection(HubSpotConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) {
  }

  public HubSpotConnection(string connectionString) : this(connectionString, null) {
  }

  /// <summary>
  /// Builder cache read by ConnString and, without a null check, by ValidateRuntimeLicense, so
  /// ConnString must have been read before that method runs.
  /// </summary>
  internal HubSpotConnectionStringBuilder connString = null;
  /// <summary>
  /// Becomes true once any runtime-key or OEMKey check has passed; ValidateRuntimeLicense skips all
  /// of its work while it is true.
  /// </summary>
  private bool rtk_pass = false;
  /// <summary>
  /// Starts at -1 and is filled by reference by CheckRuntimeKey in the constructor or in
  /// ValidateRuntimeLicense.
  /// </summary>
  private int daysLeft = -1;

  /// <summary>
  /// Stores the raw string first, so ConnString and pooling see it even if a license check later
  /// throws.
  /// </summary>
  public HubSpotConnection(string connectionString, string rtk) {
    this.con_string = connectionString;
    try {
      // A cheap case-insensitive substring test that avoids tokenizing most strings; because the
      // text could match inside a value, the tokenizer below still compares keys exactly.
      if (!string.IsNullOrEmpty(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
        ConnectionStringTokenizer tokenizer = new ConnectionStringTokenizer(connectionString);
        ConnectionStringToken token;
        while ((token = tokenizer.NextToken()) != null) {
          // Only the first token whose key is OEMKey counts; the break below ends the scan whether
          // or not its value passed.
          if (CStringSupport.EqualsIgnoreCase("OEMKey", token.Key)) {
            string key = token.Value;
            if (key != null) {
              if (CDataEncryption.IsRuntimeKey(key)) {
                rtk_pass = true;
                // A returning key ends the constructor here, so neither the explicit rtk check nor
                // LicenseManager validation runs.
                return;
              }
              // Any exception from reading the logfile property or writing the log reaches the
              // outer catch, which discards it, and control continues to the checks below.
              if (!string.IsNullOrEmpty(this.data_connection.GetConnectionProperty("logfile"))) {
                try {
                  Logger.GetLoggerInstance(this.data_connection.GetConnectionProperty("logfile")).WriteLog(LogLevel.MINIMAL, "Error validating license: " + Environment.StackTrace);
                }
                catch (Exception) {
                }
              }
            }
            break;
          }
        }
      }
    }
    catch (Exception) {
    }

    // This block is outside any try, so if CheckRuntimeKey throws on a bad key the exception
    // leaves the constructor and rtk_pass stays false.
    if (rtk != null) {
      this.rtk = rtk;
      CDataEncryption.CheckRuntimeKey(13, typeof(HubSpotConnection), rtk, ref this.daysLeft);
      rtk_pass = true;
    }
    else if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime) {
      // Locking on the LicenseManager type keeps two constructors on different threads from
      // swapping and restoring the shared CurrentContext at the same time.
      lock (typeof(LicenseManager)) {
        LicenseContext previousContext = LicenseManager.CurrentContext;
        try {
          try {
            LicenseManager.CurrentContext = new CDataLicenseContext();
            LicenseManager.LockContext(licenseManagerLock);
            LicenseManager.Validate(typeof(HubSpotConnection), this);
          }
          catch (Exception) {
          }
        }
        finally {
          // Runs even when Validate throws, so the lock is released and the caller's context is
          // put back; with the order reversed, setting CurrentContext would fail while it is still
          // locked.
          LicenseManager.UnlockContext(licenseManagerLock);
          LicenseManager.CurrentContext = previousContext;
        }
      }
    }
    else {
      // At design time Validate's result is kept and its exceptions propagate to whoever creates
      // the connection.
      this.license = LicenseManager.Validate(typeof(HubSpotConnection), this);
    }
  }

  /// <summary>
  /// Handlers are stored in the base class's log_event delegate field.
  /// </summary>
  public event CDataConnection.LogEventHandler Log {
    add {
      log_event += value;
    }
    remove {
      log_event -= value;
      // When the last handler is removed the data connection's listener is cleared as well, so it
      // stops producing log callbacks that nobody receives.
      if (log_event == null && data_connection != null) {
        data_connection.SetLogListener(null);
      }
    }
  }

  public event SyncTransformEventHandler SyncTransformSchema {
    add {
      // Delegate.Combine returns the other operand when one is null, so the first subscription
      // simply stores value; Delegate.Remove returns null after the last one is removed.
      sync_transform_schema = Delegate.Combine(sync_transform_schema, value);
    }
    remove {
      sync_transform_schema = Delegate.Remove(sync_transform_schema, value);
    }
  }

  public event SyncTransformEventHandler SyncTransformRow {
    add {
      sync_transform_row = Delegate.Combine(sync_transform_row, value);
    }
    remove {
      sync_transform_row = Delegate.Remove(sync_transform_row, value);
    }
  }

  /// <summary>
  /// Runtime license key (derived automatically from the development license).
  /// </summary>
  [Browsable(false)]
  [Description("Runtime license key (derived automatically from the development license).")]
  [DefaultValue("")]
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
  [Category("HubSpot")]
  public string RuntimeLicense {
    // Returns the cached key when one is set; otherwise it tries decrypt once per call and caches
    // any result.
    get {
      if (rtk != null && rtk.Length > 0) {
        return rtk;
      }
      try {
        int daysLeftWarning = 0;
        // daysLeftWarning receives decrypt's by-reference output, but the value is never used
        // after the call.
        rtk = CDataEncryption.decrypt(13, typeof(HubSpotConnection), ref daysLeftWarning);
      }
      catch (Exception) {
      }
      // Callers never get null: a failed or null decrypt shows as "".
      return rtk == null ? "" : rtk;
    }
    // Null or empty values leave the current key in place; "-" is first stored and then cleared by
    // the check below, so it resets the key to null.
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
  /// Gets whether the runtime license key is valid.
  /// </summary>
  public bool CheckRuntimeLicense {
    // Only a status of 0 counts as valid; every other code, including whatever is returned for a
    // null rtk, gives false.
    get {
      return CDataEncryption.GetRuntimeKeyStatus(13, rtk) == 0;
    }
  }

  #region friend properties
  /// <summary>
  /// On the first read a DSN entry for the raw string supplies its builder if it has one, and
  /// otherwise the string is parsed. Once connString is set, every later read builds a new builder
  /// from con_string, so the DSN builder is returned only on that first read.
  /// </summary>
  internal override DbConnectionStringBuilder ConnString {
    get {
      if (connString == null) {
        Common.DSNConnection dsn = Common.PoolManager.GetInstance().GetDSNConnection(this.con_string);
        if (dsn != null && dsn.ConnectionString != null) {
          connString = (HubSpotConnectionStringBuilder) dsn.ConnectionString;
          return connString;
        }
        else {
          connString = new HubSpotConnectionStringBuilder(this.con_string);
          return connString;
        }
      }
      else {
        connString = new HubSpotConnectionStringBuilder(this.con_string);
        return connString;
      }
    }
  }

  /// <summary>
  /// Reading this property creates and configures the data connection on first use, which fills
  /// connection_properties from the connection string as a side effect.
  /// </summary>
  internal override DataConnection DataConnection {
    get {
      if (data_connection == null)
        Initialize();
      return data_connection;
    }
  }
  #endregion

  #region CDataConnection overrides
  /// <summary>
  /// Gets or sets the string used to open the connection.
  /// </summary>
  public override string ConnectionString {
    // Returns the builder's serialized form, which can differ in order or spelling from the string
    // that was assigned.
    get {
      HubSpotConnectionStringBuilder conn_string = (HubSpotConnectionStringBuilder) this.ConnString;
      return conn_string.ConnectionString;
    }
    // CheckOpen runs before the assignment; because ConnString rebuilds from con_string on each
    // later read, the new value takes effect without clearing connString.
    set {
      CheckOpen();
      con_string = value;
    }
  }

  /// <summary>
  /// Gets the time to wait (in seconds) while trying to execute a command before terminating the attempt and generating an error. 
  /// </summary>
  public override int ConnectionTimeout     {
    get {
      // May create the data connection through the DataConnection getter, even on a connection
      // that was never opened.
      return DataConnection.ConnectionTimeout;
    }
  }

  /// <summary>
  /// Gets the name of the current database after a connection is opened (or the database name specified in the connection string before the connection is opened). 
  /// </summary>
  public override string Database {
    get {
      // The catalog name comes from the data connection, which is initialized first if needed.
      return DataConnection.GetCatalogName();
    }
  }

  /// <summary>
  /// Gets the name of the database server to which to connect.
  /// </summary>
  public override string DataSource {
    get {
      // A fixed value from the driver info that does not depend on the connection string.
      return HubSpotDriverInfo.dataSource;
    }
  }

  /// <summary>
  /// Creates and returns a DBProviderFactory object.
  /// </summary>
  protected override DbProviderFactory DbProviderFactory {
    get {
      // Lets DbConnection-based code reach the same shared factory instance as the typed property
      // below.
      return this.ProviderFactory;
    }
  }

  /// <summary>
  /// Gets a DBProviderFactory object.
  /// </summary>
  public HubSpotProviderFactory ProviderFactory {
    get {
      return HubSpotProviderFactory.Instance; 
    }
  }

 /// <summary>
 /// Gets a constant containing the version info of this provider. 
 /// </summary>
  public override string ServerVersion {
    get {
      // A constant; no server call is made, and the value is the same whether the connection is
      // open or closed.
      return "21.0.8091.0";
    }
  }

  /// <summary>
  /// Gets the current state of the connection. 
  /// </summary>
  public override ConnectionState State {
    get {
      // Only Open and Closed are reported; the result is Closed whenever no data connection exists
      // yet.
      return (data_connection != null && data_connection.IsOpen) ? ConnectionState.Open : ConnectionState.Closed; 
    }
  }

  /// <summary>
  /// Forwarding here makes DbConnection.BeginTransaction return a HubSpotTransaction.
  /// </summary>
  protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
      return this.BeginTransaction(isolationLevel);
  }

  /// <summary>
  /// Register an SQL function with the connection.
  /// </summary>
  /// <param name="function"></param>
  public static void RegisterFunction(IFunction function) {
      // Static, so the function is registered through FunctionManager and not tied to this
      // connection instance.
      FunctionManager.Add(function);
  }

  /// <summary>
  /// Starts a database transaction with the specified isolation level.
  /// </summary>
  /// <param name="isolationLevel">Specifies the isolation level for the transaction.</param>
  /// <returns>An HubSpotTransaction representing the new transaction.</returns>
  public HubSpotTransaction BeginTransaction(IsolationLevel isolationLevel) {
    // Opens the connection if needed, so starting a transaction on a closed connection also opens
    // it.
    try {
    if (this.State != ConnectionState.Open) {
      this.Open();
    }
  	// A server-side transaction starts only when the driver metadata reports transaction support;
  	// otherwise a HubSpotTransaction built without an isolation level is returned and nothing is
  	// sent to the data connection.
  	if (this.DataConnection.GetDbMetaData(DbOptions.SupportTransaction, false)) {
  	    this.DataConnection.BeginTransaction((int) isolationLevel);
  	    _transaction = new HubSpotTransaction(this, isolationLevel);
  	} else {
  	    _transaction = new HubSpotTransaction(this);
  	}
    }
    catch (Exception ex) {
      // Every failure, including one from Open, is rethrown as the exception built by
      // CDataException.CreateException.
      throw CDataException.CreateException(ex);
    }
    return _transaction; 
  }

  /// <summary>
  /// Enlist a transaction.
  /// </summary>
  /// <param name="transaction">Transactions class.</param>
  public override void EnlistTransaction(System.Transactions.Transaction transaction) {
    //no-op
  }

  /// <summary>
  /// Changes the current database for an open Connection object.
  /// </summary>
  public override void ChangeDatabase(string databaseName) {
      //no-op
  }

  /// <summary>
  /// Closes the connection to the database.  Equivalent to Close().
  /// </summary>
  public override void Close() {
    // The open transaction is disposed before the data connection closes, so its cleanup can still
    // reach the connection.
    try {
    if (_transaction != null) {
      _transaction.Dispose();
      _transaction = null;
    }
    // StateChange is raised only when the state actually changed, so closing an already closed
    // connection raises no event.
    ConnectionState previousState = this.State;
    base.Close();
    if (previousState != this.State) {
      OnStateChange(new StateChangeEventArgs(previousState, this.State));
    }
    } catch (Exception ex) {
      throw CDataException.CreateException(ex);
    }
  }

  /// <summary>
  /// Creates and returns a DBCommand object associated with the connection.
  /// </summary>
  /// <returns></returns>
  protected override DbCommand CreateDbCommand() {
    // Commands start with empty text and are bound to this connection; the caller sets CommandText
    // afterwards.
    return new HubSpotCommand("", this);
  }

  /// <summary>
  /// Creates and returns a command object.
  /// </summary>
  /// <returns></returns>
  public HubSpotCommand CreateCommand() {
    return new HubSpotCommand("", this);
  }

  /// <summary>
  /// Opens a database connection.
  /// </summary>
  public override void Open() {
    // An already open connection returns at once, without re-reading properties or raising
    // StateChange.
    if (this.State == ConnectionState.Open)
      return;

    try {
    // The pool is keyed by the raw connection string; when a DSN entry already exists for it,
    // InitializeProperties is skipped.
    Common.DSNConnection dsn = Common.PoolManager.GetInstance().GetDSNConnection(this.con_string);
    if (dsn == null)
      InitializeProperties();

    ConnectionState previousState = this.State;
    base.Open();

    // Raises StateChange only if base.Open moved the state, e.g. Closed to Open.
    if (previousState != this.State) {
      OnStateChange(new StateChangeEventArgs(previousState, this.State));
    }
    }
    catch (ArgumentException) {
      throw;
    }
    catch (DbException) {
      throw;
    }
    catch (Exception ex) {
      throw CDataException.CreateException(ex);
    }
  }

  /// <summary>
  /// Initializes the connection and command objects associated with the provider.
  /// </summary>
  internal override void Initialize() {
    // Properties are filled before the data connection is built so that SetConnectionProperties
    // receives the full set; calling this again replaces any existing data connection with a new
    // one.
    this.InitializeProperties();
    this.data_connection = new HubSpotDataConnection(HubSpotDriverInfo.DriverUri);
    this.data_connection.SetConnectionProperties(this.connection_properties);
  }

  #endregion

  /// <summary>
  /// Dereferences connString and data_connection directly, so both must exist before this is
  /// called. The key is chosen in order: existing rtk, then the connection string's RTK, then the
  /// data connection's "rtk" property.
  /// </summary>
  internal void ValidateRuntimeLicense() {
      if (!this.rtk_pass) {
          if (!string.IsNullOrEmpty(this.connString.RTK) && string.IsNullOrEmpty(this.rtk)) {
              this.rtk = this.connString.RTK;
          }
          if (string.IsNullOrEmpty(this.rtk)) {
              this.rtk = this.data_connection.GetConnectionProperty("rtk");
          }
          // An OEMKey that IsRuntimeKey accepts marks the check as passed; one that fails is only
          // logged, and the check below still runs.
          string key = this.data_connection.GetConnectionProperty("OEMKey");
          if (!string.IsNullOrEmpty(key)) {
              if (CDataEncryption.IsRuntimeKey(key)) {
                  rtk_pass = true;
                  if (key.StartsWith("DataSync_")) {
                      // For a "DataSync_" key, TrialVersionRowsLimit overrides the trial row
                      // limit, with the current limit as the default when the property is absent.
                      this.data_connection.TrialRowsLimit = this.data_connection.GetConnectionPropertyInt("TrialVersionRowsLimit", this.data_connection.TrialRowsLimit);
                  }
              }
              else {
                  string logfile = this.data_connection.GetConnectionProperty("logfile");
                  if (!string.IsNullOrEmpty(logfile)) {
                      try {
                          Logger.GetLoggerInstance(logfile).WriteLog(LogLevel.MINIMAL, "Error validating license: " + Environment.StackTrace);
                      }
                      catch (Exception ex) {
                          
                      }
                  }

              }
          }
      }
        // Reached with rtk_pass still false when there was no OEMKey or it failed; CheckRuntimeKey
        // then decides, and rtk may still be empty here.
        if (!this.rtk_pass) {
            try {
                CDataEncryption.CheckRuntimeKey(13, typeof(HubSpotConnection), this.rtk, ref this.daysLeft);
                this.rtk_pass = true;
            }
            catch (Exception ex) {
                string logfile = this.data_connection.GetConnectionProperty("logfile");
                if (!string.IsNullOrEmpty(logfile)) {
                    try {
                        Logger.GetLoggerInstance(logfile).WriteLog(LogLevel.MINIMAL, "Error validating license: " + ex.Message);
                    }
                    catch (Exception ex2) {

                    }
                }
                // A bare throw keeps the original exception and stack after the failure has been
                // logged.
                throw;
            }
        }
    }
  #region public methods

  /// <summary>
  /// Provides information regarding the last HubSpot API call made by the provider.
  /// </summary>
  public Hashtable GetLastResult() {
    // Delegates to the base class; the returned table describes the last API call made through
    // this connection.
    return GetLastResultCore();
  }

  /// <summary>
  /// Tests the connection based upon the parameters set in the connection string.
  /// </summary>
  public void TestConnection() {
    TestConnectionCore();
  }

  /// <summary>
  /// Sets a connection property that instructs the provider to affect a server behavior (such as setting a log file path).
  /// </summary>  
  public void SetConnectionProperty(string name, object value) {
      // The name is lowercased before storing. Because InitializeProperties fills only keys that
      // are missing, a value set here before opening wins over the connection string.
      this.connection_properties.Set(CStringSupport.ToLower(name), value);
      // Only names starting with "_modify_" (checked case-sensitively on the original name) are
      // pushed to an existing data connection; String.Concat turns a null value into "".
      if (data_connection != null && name.StartsWith("_modify_")) {
          data_connection.SetConnectionProperty(CStringSupport.ToLower(name), String.Concat(value));
      }
  }

  /// <summary>
  /// Returns schema about the provider's database.  This list of meta-data collections provided includes the custom collections provided by this provider.
  /// </summary>
  /// <returns>a DataTable object containing full schema information.</returns>
  public override DataTable GetSchema() {
    // With no argument, the collection list itself is returned, via the MetaDataCollections name.
    return GetSchema(DSMetaDataCollections.COLLECTION_NAME);
  }

  /// <summary>
  /// Returns schema, based upon the provided collection parameter.
  /// </summary>
  /// <param name="collection">Valid values listed in the table below.  If unspecified, a list of meta-data collections will be returned.</param>
  /// <returns>a DataTable object containing schema info for the specified collection.</returns>
  public override DataTable GetSchema(string collection) {
    return GetSchema(collection, null);
  }

  /// <summary>
  /// Returns schema, based upon the provided collection parameter.
  /// </summary>
  /// <param name="collection">Valid values listed in the table below.  If unspecified, a list of meta-data collections will be returned.</param>
  /// <param name="restrictions"></param>
  /// <returns>DataTable object containing full schema information.</returns>
  public override DataTable GetSchema(string collection, string[] restrictions) {
    // DbException passes through unchanged; every other failure is wrapped by CreateException.
    try {
      return GetSchemaTable(collection, restrictions);
    }
    catch (DbException) {
      throw;
    }
    catch (Exception ex) {
      throw CDataException.CreateException(ex);
    }
  }

  /// <summary>
  /// Sets or retrieves a config setting from the application config file.
  /// </summary>
  /// <param name="config">the config value to get or set</param>
  public string Config(string config) {
    // Whether this reads or writes is decided by GetOrSetConfig from the parsed setting text.
    CData.ConfigurationSetting setting = new CData.ConfigurationSetting(config);
    return GetOrSetConfig(setting);
  }

  /// <summary>
  /// Clears the connection pool.
  /// </summary>
  /// <param name="connection">the HubSpotConnection whose pool needs to be cleared</param>
  public static void ClearPool(HubSpotConnection connection) {
      // A null connection is ignored; otherwise only the pool keyed by that connection's exact raw
      // string is cleared.
      if (connection != null)
          Common.PoolManager.GetInstance().ClearPool(connection.con_string);
  }

  /// <summary>
  /// Clears all connection pools.
  /// </summary>
  public static void ClearAllPools() {
      Common.PoolManager.GetInstance().ClearAll();
  }

  public object Clone() {
    // The copy is built from the serialized connection string and the current rtk, so it runs the
    // constructor's license checks again and starts closed. Event handlers and the transaction are
    // not carried over.
    return new HubSpotConnection(this.ConnectionString, this.rtk);
  }

  /// <summary>
  /// The data connection is created first if it does not exist yet; null clears the definition.
  /// </summary>
  public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
      // Creates the data connection if needed, so a schema definition can be set before Open.
      if (data_connection == null)
          Initialize();
      // A null argument passes null through to the data connection; any other value is wrapped in
      // a SchemaDefinitionList first.
      if (schemaDefinition == null)
          data_connection.SetSchemaDefinition(null);
      else 
        data_connection.SetSchemaDefinition(new SchemaDefinitionList(schemaDefinition));
  }

  public List<SQLWarning> GetWarnings() {
      return null;
  }

  public void ClearWarnings() {
      
  }

  /// <summary>
  /// Static, so the factory is installed on the DataConnection type and not on one connection; null
  /// is rejected before any wrapping happens.
  /// </summary>
  public static void SetTokenStoreFactory(object factory) {
      if (factory == null)
          throw new System.ArgumentNullException("Cannot assign null token store factory on connection");
      DataConnection.UseTokenStoreFactory(new TokenStoreFactoryWrapper(factory));
  }

  #endregion

  /// <summary>
  /// Initializes the HubSpotConnection using the pass through values.
  /// </summary>
  private void InitializeProperties() {
     // Each key is lowercased (e.g. "APIKey" becomes "apikey") and set only if it is not there
     // yet, so values from SetConnectionProperty or an earlier run are kept. Each value is stored
     // as its ToString() text.
     HubSpotConnectionStringBuilder conn_string = (HubSpotConnectionStringBuilder) this.ConnString;

     #region initialize connection properties

     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("APIKey")))
       this.connection_properties.Set(CStringSupport.ToLower("APIKey"),  conn_string.APIKey.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("Archived")))
       this.connection_properties.Set(CStringSupport.ToLower("Archived"),  conn_string.Archived.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("AuthScheme")))
       this.connection_properties.Set(CStringSupport.ToLower("AuthScheme"),  conn_string.AuthScheme.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("AutoCache")))
       this.connection_properties.Set(CStringSupport.ToLower("AutoCache"),  conn_string.AutoCache.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("BrowsableSchemas")))
       this.connection_properties.Set(CStringSupport.ToLower("BrowsableSchemas"),  conn_string.BrowsableSchemas.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("CacheConnection")))
       this.connection_properties.Set(CStringSupport.ToLower("CacheConnection"),  conn_string.CacheConnection.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("CacheLocation")))
       this.connection_properties.Set(CStringSupport.ToLower("CacheLocation"),  conn_string.CacheLocation.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("CacheMetadata")))
       this.connection_properties.Set(CStringSupport.ToLower("CacheMetadata"),  conn_string.CacheMetadata.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("CacheProvider")))
       this.connection_properties.Set(CStringSupport.ToLower("CacheProvider"),  conn_string.CacheProvider.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("CacheTolerance")))
       this.connection_properties.Set(CStringSupport.ToLower("CacheTolerance"),  conn_string.CacheTolerance.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("CallbackURL")))
       this.connection_properties.Set(CStringSupport.ToLower("CallbackURL"),  conn_string.CallbackURL.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("ColumnSizes")))
       this.connection_properties.Set(CStringSupport.ToLower("ColumnSizes"),  conn_string.ColumnSizes.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("CompanyPropertiesFile")))
       this.connection_properties.Set(CStringSupport.ToLower("CompanyPropertiesFile"),  conn_string.CompanyPropertiesFile.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("ConnectionLifeTime")))
       this.connection_properties.Set(CStringSupport.ToLower("ConnectionLifeTime"),  conn_string.ConnectionLifeTime.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("ContactPropertiesFile")))
       this.connection_properties.Set(CStringSupport.ToLower("ContactPropertiesFile"),  conn_string.ContactPropertiesFile.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("DealPropertiesFile")))
       this.connection_properties.Set(CStringSupport.ToLower("DealPropertiesFile"),  conn_string.DealPropertiesFile.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("ExpandAssociations")))
       this.connection_properties.Set(CStringSupport.ToLower("ExpandAssociations"),  conn_string.ExpandAssociations.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("FirewallPassword")))
       this.connection_properties.Set(CStringSupport.ToLower("FirewallPassword"),  conn_string.FirewallPassword.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("FirewallPort")))
       this.connection_properties.Set(CStringSupport.ToLower("FirewallPort"),  conn_string.FirewallPort.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("FirewallServer")))
       this.connection_properties.Set(CStringSupport.ToLower("FirewallServer"),  conn_string.FirewallServer.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("FirewallType")))
       this.connection_properties.Set(CStringSupport.ToLower("FirewallType"),  conn_string.FirewallType.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("FirewallUser")))
       this.connection_properties.Set(CStringSupport.ToLower("FirewallUser"),  conn_string.FirewallUser.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("GenerateSchemaFiles")))
       this.connection_properties.Set(CStringSupport.ToLower("GenerateSchemaFiles"),  conn_string.GenerateSchemaFiles.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("InitiateOAuth")))
       this.connection_properties.Set(CStringSupport.ToLower("InitiateOAuth"),  conn_string.InitiateOAuth.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("Location")))
       this.connection_properties.Set(CStringSupport.ToLower("Location"),  conn_string.Location.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("Logfile")))
       this.connection_properties.Set(CStringSupport.ToLower("Logfile"),  conn_string.Logfile.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("LogModules")))
       this.connection_properties.Set(CStringSupport.ToLower("LogModules"),  conn_string.LogModules.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("MaxLogFileCount")))
       this.connection_properties.Set(CStringSupport.ToLower("MaxLogFileCount"),  conn_string.MaxLogFileCount.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("MaxLogFileSize")))
       this.connection_properties.Set(CStringSupport.ToLower("MaxLogFileSize"),  conn_string.MaxLogFileSize.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("MaxRows")))
       this.connection_properties.Set(CStringSupport.ToLower("MaxRows"),  conn_string.MaxRows.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("NumberColumnMode")))
       this.connection_properties.Set(CStringSupport.ToLower("NumberColumnMode"),  conn_string.NumberColumnMode.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("OAuthAccessToken")))
       this.connection_properties.Set(CStringSupport.ToLower("OAuthAccessToken"),  conn_string.OAuthAccessToken.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("OAuthClientId")))
       this.connection_properties.Set(CStringSupport.ToLower("OAuthClientId"),  conn_string.OAuthClientId.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("OAuthClientSecret")))
       this.connection_properties.Set(CStringSupport.ToLower("OAuthClientSecret"),  conn_string.OAuthClientSecret.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("OAuthExpiresIn")))
       this.connection_properties.Set(CStringSupport.ToLower("OAuthExpiresIn"),  conn_string.OAuthExpiresIn.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("OAuthOptionalScopes")))
       this.connection_properties.Set(CStringSupport.ToLower("OAuthOptionalScopes"),  conn_string.OAuthOptionalScopes.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("OAuthRefreshToken")))
       this.connection_properties.Set(CStringSupport.ToLower("OAuthRefreshToken"),  conn_string.OAuthRefreshToken.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("OAuthRequiredScopes")))
       this.connection_properties.Set(CStringSupport.ToLower("OAuthRequiredScopes"),  conn_string.OAuthRequiredScopes.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("OAuthSettingsLocation")))
       this.connection_properties.Set(CStringSupport.ToLower("OAuthSettingsLocation"),  conn_string.OAuthSettingsLocation.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("OAuthTokenTimestamp")))
       this.connection_properties.Set(CStringSupport.ToLower("OAuthTokenTimestamp"),  conn_string.OAuthTokenTimestamp.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("OAuthVerifier")))
       this.connection_properties.Set(CStringSupport.ToLower("OAuthVerifier"),  conn_string.OAuthVerifier.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("Offline")))
       this.connection_properties.Set(CStringSupport.ToLower("Offline"),  conn_string.Offline.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("Other")))
       this.connection_properties.Set(CStringSupport.ToLower("Other"),  conn_string.Other.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("Pagesize")))
       this.connection_properties.Set(CStringSupport.ToLower("Pagesize"),  conn_string.Pagesize.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("PoolIdleTimeout")))
       this.connection_properties.Set(CStringSupport.ToLower("PoolIdleTimeout"),  conn_string.PoolIdleTimeout.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("PoolMaxSize")))
       this.connection_properties.Set(CStringSupport.ToLower("PoolMaxSize"),  conn_string.PoolMaxSize.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("PoolMinSize")))
       this.connection_properties.Set(CStringSupport.ToLower("PoolMinSize"),  conn_string.PoolMinSize.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("PoolWaitTime")))
       this.connection_properties.Set(CStringSupport.ToLower("PoolWaitTime"),  conn_string.PoolWaitTime.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("ProxyAuthScheme")))
       this.connection_properties.Set(CStringSupport.ToLower("ProxyAuthScheme"),  conn_string.ProxyAuthScheme.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("ProxyAutoDetect")))
       this.connection_properties.Set(CStringSupport.ToLower("ProxyAutoDetect"),  conn_string.ProxyAutoDetect.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("ProxyExceptions")))
       this.connection_properties.Set(CStringSupport.ToLower("ProxyExceptions"),  conn_string.ProxyExceptions.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("ProxyPassword")))
       this.connection_properties.Set(CStringSupport.ToLower("ProxyPassword"),  conn_string.ProxyPassword.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("ProxyPort")))
       this.connection_properties.Set(CStringSupport.ToLower("ProxyPort"),  conn_string.ProxyPort.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("ProxyServer")))
       this.connection_properties.Set(CStringSupport.ToLower("ProxyServer"),  conn_string.ProxyServer.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("ProxySSLType")))
       this.connection_properties.Set(CStringSupport.ToLower("ProxySSLType"),  conn_string.ProxySSLType.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("ProxyUser")))
       this.connection_properties.Set(CStringSupport.ToLower("ProxyUser"),  conn_string.ProxyUser.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("PseudoColumns")))
       this.connection_properties.Set(CStringSupport.ToLower("PseudoColumns"),  conn_string.PseudoColumns.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("Readonly")))
       this.connection_properties.Set(CStringSupport.ToLower("Readonly"),  conn_string.Readonly.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("RTK")))
       this.connection_properties.Set(CStringSupport.ToLower("RTK"),  conn_string.RTK.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("Schema")))
       this.connection_properties.Set(CStringSupport.ToLower("Schema"),  conn_string.Schema.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("SSLServerCert")))
       this.connection_properties.Set(CStringSupport.ToLower("SSLServerCert"),  conn_string.SSLServerCert.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("SupportEnhancedSQL")))
       this.connection_properties.Set(CStringSupport.ToLower("SupportEnhancedSQL"),  conn_string.SupportEnhancedSQL.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("Tables")))
       this.connection_properties.Set(CStringSupport.ToLower("Tables"),  conn_string.Tables.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("TicketPropertiesFile")))
       this.connection_properties.Set(CStringSupport.ToLower("TicketPropertiesFile"),  conn_string.TicketPropertiesFile.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("Timeout")))
       this.connection_properties.Set(CStringSupport.ToLower("Timeout"),  conn_string.Timeout.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("UseConnectionPooling")))
       this.connection_properties.Set(CStringSupport.ToLower("UseConnectionPooling"),  conn_string.UseConnectionPooling.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("UseDisplayNames")))
       this.connection_properties.Set(CStringSupport.ToLower("UseDisplayNames"),  conn_string.UseDisplayNames.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("UseDropdownLabels")))
       this.connection_properties.Set(CStringSupport.ToLower("UseDropdownLabels"),  conn_string.UseDropdownLabels.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("UseSimpleNames")))
       this.connection_properties.Set(CStringSupport.ToLower("UseSimpleNames"),  conn_string.UseSimpleNames.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("Verbosity")))
       this.connection_properties.Set(CStringSupport.ToLower("Verbosity"),  conn_string.Verbosity.ToString());
     if (!this.connection_properties.ContainsKey(CStringSupport.ToLower("Views")))
       this.connection_properties.Set(CStringSupport.ToLower("Views"),  conn_string.Views.ToString());

     // Unlike the documented keys, undocumented properties are set unconditionally, so they
     // overwrite any value already stored under the same lowercased name.
     foreach(KeyValuePair<string, string> keyValue in conn_string.UndocumentedProperties) {
       this.connection_properties.Set(CStringSupport.ToLower(keyValue.Key), keyValue.Value);
     }
     #endregion
  }

}

/// <summary>
/// LicenseProvider named in the LicenseProvider attribute on HubSpotConnection;
/// LicenseManager.Validate calls GetLicense during construction.
/// </summary>
internal sealed class HubSpotConnectionExtraValues : LicenseProvider {
	public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions) {
		// One-element array whose first slot receives decrypt's by-reference output; the value is
		// not read afterwards.
		int[] a = new int[1];
		CDataLicense license = null;
		
		// With no context there is nothing to read keys from, so null is returned and
		// LicenseManager.Validate reports that no license was granted.
		if (null == context) {
			return null;
		}
		if (context.UsageMode == LicenseUsageMode.Runtime) {
		  string key = null;
		  try {
        // Any error while reading the saved key is discarded, leaving key null.
        key = context.GetSavedLicenseKey(type, null);
      }
      catch (Exception ex) {

      }
		  if (key != null) {
		    // The key is encoded with the system default encoding and gets a trailing NUL byte.
		    // The instance is cast to HubSpotConnection, and its RuntimeLicense is set from the
		    // same key.
		    license = new CDataLicense(Encoding.Default.GetBytes(key + '\0'));
		    HubSpotConnection obj = (HubSpotConnection) instance;
		    obj.RuntimeLicense = key;
		  }
		  if (license != null) {
		    return license;
		  }
		}
		// Reached at design time, or at run time when no saved key was found; a key from decrypt
		// is saved in the context under this type.
		if (license == null) {
		  string key = null;
		  try {
        key = CDataEncryption.decrypt(1, type, ref a[0]);
      }
      catch (Exception ex) {

      }
		 if (key != null) {
		   context.SetSavedLicenseKey(type, key);
		 }
		}
		// This fallback returns a license holding null data whether or not a key was found or
		// saved.
		return new CDataLicense(null);
	}
}
}
