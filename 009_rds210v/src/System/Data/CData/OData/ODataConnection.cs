/*
 * Exposes an OData data source as an ADO.NET DbConnection, adding license checks, a lazily built
 * connection implementation and pooled settings on top of a shared base connection class. The
 * constructor checks for an OEM key or a runtime key, or else falls back to the .NET
 * LicenseManager, and records success in rtk_pass. Initialize, and Open when the pool has no
 * definition for the string, flatten the connection string builder into the connectionProperties
 * map through InitializeProperties. Initialize then hands that map to a new
 * ODataConnectionImplementation, which most properties reach lazily through DataConnection. Open
 * and Close raise StateChange only when the observed State actually changes, and most failures are
 * rewrapped by the provider's exception factory.
 */
using EvdeFen.Sql;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing.Design;
namespace System.Data.CData.OData {
  /// <summary>
  /// The LicenseProviderAttribute names the provider type that LicenseManager.Validate consults in
  /// the constructor. The toolbox and designer attributes point to types in a separate designer
  /// assembly and are read by design-time hosts.
  /// </summary>
  [System.ComponentModel.LicenseProviderAttribute(typeof(ODataConnectionExtraValues))]
  [System.ComponentModel.ToolboxItemAttribute("System.Data.CData.OData.ODataConnectionToolboxItem, System.Data.CData.OData.Designer, V" +
  "ersion=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  [System.ComponentModel.DesignerAttribute("System.Data.CData.OData.ODataConnectionDesigner, System.Data.CData.OData.Designer, Version=" +
  "21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  public class ODataConnection : CDataConnection, System.Data.IDbConnection, System.IDisposable, System.ICloneable {
    
    /// <summary>
    /// Runtime license key. It comes from the constructor argument or the RuntimeLicense setter, is
    /// generated by the RuntimeLicense getter when empty, and is filled by validateLicense from the
    /// builder's RTK or the implementation's "rtk" property while still empty.
    /// </summary>
    private string rtk;
    
    /// <summary>
    /// Transaction returned by the most recent BeginTransaction call; Close disposes it and clears
    /// the reference.
    /// </summary>
    private ODataTransaction _transaction;
    
    /// <summary>
    /// Holds the License returned by LicenseManager.Validate, which is assigned only on the
    /// non-runtime constructor path.
    /// </summary>
    private System.ComponentModel.License lob;
    
    /// <summary>
    /// Key object passed to both LicenseManager.LockContext and UnlockContext. UnlockContext must
    /// receive the same instance that locked the context, so one static object created in the
    /// static constructor serves every instance.
    /// </summary>
    private static readonly object licenseManagerLock;

    /// <summary>
    /// Builder cached by ConnString. validateLicense reads its RTK directly, so ConnString must
    /// have been read before validateLicense runs or this field is still null.
    /// </summary>
    internal ODataConnectionStringBuilder connString = null;
    
    /// <summary>
    /// Set by a valid OEM key in the constructor or in validateLicense, by an explicit runtime key
    /// in the constructor, or by a successful Validate in validateLicense; once true,
    /// validateLicense does nothing.
    /// </summary>
    private bool rtk_pass = false;
    
    /// <summary>
    /// Starts at -1 and is written only through the ref argument of SecureConstants.Validate.
    /// </summary>
    private int daysLeft = -1;
    
    [Editor(typeof(AboutODataConnectionTypeEditor), typeof(UITypeEditor))]
    [System.ComponentModel.Description("Information about the component. Click to visit the product web page.")]
    [System.ComponentModel.DefaultValueAttribute("CData ADO.NET Provider for OData 2021 - www.vendor.example")]
    [System.ComponentModel.ParenthesizePropertyName(true)]
    public string About {
      // Returns a fixed description string; the empty setter lets property grids assign the value
      // with no effect.
      get {
        return "CData ADO.NET Provider for OData 2021 [Build 8091]";
      }
      set {
      }
    }
    
    /// <summary>
    /// Runs once per process before the first instance or static member is used, creating the lock
    /// key for the license check and applying LocaleSettings' default culture with "en".
    /// </summary>
    static ODataConnection() {
      licenseManagerLock = new object();
      LocaleSettings.applyDefaultCulture("en");
    }
    
    /// <summary>
    /// Passes an empty string and no runtime key, so the OEM key scan is skipped and the
    /// constructor goes straight to the LicenseManager path.
    /// </summary>
    public ODataConnection() : 
            this(string.Empty) {
    }
    
    ~ODataConnection() {
    }
    
    /// <summary>
    /// Only the builder's serialized ConnectionString is kept, not the builder object, so
    /// ConnString later reparses it or fetches settings from the pool.
    /// </summary>
    public ODataConnection(ODataConnectionStringBuilder settings) : 
            this(settings.ConnectionString, null) {
    }
    
    public ODataConnection(ODataConnectionStringBuilder settings, string rtk) : 
            this(settings.ConnectionString, rtk) {
    }
    
    public ODataConnection(string connectionString) : 
            this(connectionString, null) {
    }
    
    /// <summary>
    /// Runs one of three license paths. An OEMKey entry that passes IsValidOemKey ends the
    /// constructor early with rtk_pass set. Otherwise a non-null rtk is checked with
    /// SecureConstants.Validate, which may throw out of the constructor, and with no rtk
    /// LicenseManager.Validate runs against the provider named in the LicenseProviderAttribute.
    /// </summary>
    public ODataConnection(string connectionString, string rtk) {
      // Stored before any license work so that the OEM scan below and later ConnString reads see
      // the raw string.
      this.connectionString = connectionString;
      // Any exception while tokenizing or logging is swallowed, so a malformed OEM entry falls
      // through to the runtime key and LicenseManager checks below.
      try {
        // The IndexOf test skips tokenizing for strings that cannot hold an OEMKey entry, and it
        // is case-insensitive like the key comparison below; for example "URL=x;OEMKey=abc" passes
        // and is then read entry by entry.
        if ((!StringExtensions.isNullOrEmpty(connectionString) && (connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1))) {
          SettingsParser parser = new SettingsParser(connectionString);
          Setting t;
          // Walks tokens until getNextToken returns null. Only the first OEMKey entry is examined,
          // because every branch for that entry leaves the loop.
          for (
          ; ((t = parser.getNextToken()) != null); ) {
            if (StringExtensions.equalsIgnoreCase("OEMKey", t.key)) {
              string o = t.value;
              if ((o != null)) {
                if (SecureConstants.IsValidOemKey(o)) {
                  this.rtk_pass = true;
                  // Returning here skips the runtime key and LicenseManager checks below and
                  // leaves the rtk field unset, even when a key was passed in.
                  return;
                }
                // For an invalid OEM key the stack trace is logged when the implementation has a
                // logfile property; a failure anywhere here is absorbed by the outer catch.
                if (!StringExtensions.isNullOrEmpty(this.connectionImplementation.GetConnectionProperty("logfile"))) {
                  try {
                    Logger.getInstance(this.connectionImplementation.GetConnectionProperty("logfile")).log(0, ("Error validating license: " + Environment.StackTrace));
                  }
                  catch (System.Exception) {
                  }
                }
              }
              break;
            }
          }
        }
      }
      catch (System.Exception) {
      }
      // An explicit runtime key takes precedence over LicenseManager. Validate may throw, and
      // rtk_pass is set only when it returns.
      if ((rtk != null)) {
        this.rtk = rtk;
        // daysLeft is passed by ref so Validate can report back through the field.
        SecureConstants.Validate(14, typeof(ODataConnection), rtk, ref this.daysLeft);
        this.rtk_pass = true;
      }
      else {
        // At runtime the check swaps in a TemporaryLicenseContext and swallows failures. At design
        // time the returned License is kept, and a LicenseException from Validate propagates out
        // of the constructor.
        if ((System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime)) {
          // Locking on the LicenseManager type serializes this context swap with any other code in
          // the process that locks the same type object.
          lock (typeof(System.ComponentModel.LicenseManager)) {
            // The caller's context is saved so the finally block can restore it for other
            // components.
            System.ComponentModel.LicenseContext currentContext = System.ComponentModel.LicenseManager.CurrentContext;
            try {
              try {
                // The context is replaced before LockContext, because once it is locked
                // CurrentContext cannot be reassigned until UnlockContext is called with the same
                // key.
                System.ComponentModel.LicenseManager.CurrentContext = new TemporaryLicenseContext();
                System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
                // Exceptions from Validate are discarded, so this branch never fails construction
                // and leaves rtk_pass false, which means validateLicense still runs its checks.
                System.ComponentModel.LicenseManager.Validate(typeof(ODataConnection), this);
              }
              catch (System.Exception) {
              }
            }
            finally {
              // Unlock runs before the saved context is restored, because a locked context rejects
              // assignment to CurrentContext.
              System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
              System.ComponentModel.LicenseManager.CurrentContext = currentContext;
            }
          }
        }
        else {
          // The design-time path keeps the License in lob.
          this.lob = System.ComponentModel.LicenseManager.Validate(typeof(ODataConnection), this);
        }
      }
    }
    
    public event CDataConnection.LogEventHandler Log {
      add {
        // Subscriptions are stored on the base class's LogRaised event rather than on a field
        // here.
        this.LogRaised += value;
      }
      remove {
        this.LogRaised -= value;
        // When the last handler is removed and an implementation exists, its log listener is
        // cleared so it stops reporting to this connection.
        if (((this.LogRaised == null) 
                    && (this.connectionImplementation != null))) {
          this.connectionImplementation.setLogListener(null);
        }
      }
    }
    
    public event System.Data.CData.OData.SyncTransformEventHandler SyncTransformSchema {
      add {
        // Handlers accumulate in syncTransformSchema through Delegate.Combine. Removing a handler
        // that is not present leaves the list unchanged, and removing the last one sets the field
        // to null.
        this.syncTransformSchema = Delegate.Combine(this.syncTransformSchema, value);
      }
      remove {
        this.syncTransformSchema = Delegate.Remove(this.syncTransformSchema, value);
      }
    }
    
    public event System.Data.CData.OData.SyncTransformEventHandler SyncTransformRow {
      add {
        // Same combine and remove pattern as SyncTransformSchema, stored in syncTransformRow.
        this.syncTransformRow = Delegate.Combine(this.syncTransformRow, value);
      }
      remove {
        this.syncTransformRow = Delegate.Remove(this.syncTransformRow, value);
      }
    }
    
    [System.ComponentModel.CategoryAttribute("OData")]
    [System.ComponentModel.DescriptionAttribute("Runtime license key (derived automatically from the development license).")]
    [System.ComponentModel.DefaultValueAttribute("")]
    [System.ComponentModel.BrowsableAttribute(false)]
    [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public string RuntimeLicense {
      get {
        int daysLeft;
        // Returns any non-empty key already held without regenerating it.
        if ((rtk != null) 
                    && (rtk.Length > 0)) {
          return rtk;
        }
        // Otherwise a key is generated and cached in rtk. The local daysLeft receives the ref
        // value and is discarded, and if generation throws, rtk keeps its previous value.
        try {
          daysLeft = 0;
          rtk = SecureConstants.GenerateRuntimeKey(14, typeof(ODataConnection), ref daysLeft);
        }
        catch (System.Exception e) {
        }
        // Never returns null; a missing key yields "".
        return ((string)(((rtk == null) 
                    ? "" : rtk)));
      }
      set {
        // Null and "" leave the key unchanged. "-" is the only way to clear it: it is first stored
        // as a non-empty value and then reset to null by the next check.
        if ((value != null) 
                    && (value.Length > 0)) {
          this.rtk = value;
        }
        if ("-".Equals(value)) {
          this.rtk = null;
        }
      }
    }
    
    public bool CheckRuntimeLicense {
      get {
        // True only when VerifyRuntimeKey returns 0. It reads the field directly, so a key not yet
        // produced by the RuntimeLicense getter is checked as null.
        int v = SecureConstants.VerifyRuntimeKey(14, rtk);
        bool b;
        if ((v == 0)) {
          b = true;
        }
        else {
          b = false;
        }
        return b;
      }
    }
    
    internal override System.Data.Common.DbConnectionStringBuilder ConnString {
      get {
        // On the first read, settings registered in the pool for this exact string are reused;
        // otherwise a new builder parses connectionString.
        if ((connString == null)) {
          ConnectionDefinition definition = CDataODataConnectionPool.getInstance().find(connectionString);
          if (((definition != null) 
                      && (definition.ConnectionSettings != null))) {
            connString = ((ODataConnectionStringBuilder)(definition.ConnectionSettings));
            return connString;
          }
          connString = new ODataConnectionStringBuilder(connectionString);
          return connString;
        }
        // Once a builder is cached, each later read replaces it with a fresh parse of
        // connectionString. A changed ConnectionString is therefore picked up, but pooled settings
        // are consulted only on the first read.
        connString = new ODataConnectionStringBuilder(connectionString);
        return connString;
      }
    }
    
    public override string ConnectionString {
      get {
        // Returns the builder's serialized form, whose text can differ from the string that was
        // assigned.
        ODataConnectionStringBuilder builder = ((ODataConnectionStringBuilder)(this.ConnString));
        return builder.ConnectionString;
      }
      set {
        // Closes first so an open session does not continue under a different string. connString
        // is not cleared here, but ConnString reparses on every later read anyway.
        this.Close();
        this.connectionString = value;
      }
    }
    
    internal override ConnectionImplementation DataConnection {
      get {
        // The implementation is built on first access through Initialize, so ConnectionTimeout and
        // Database below create it even on a closed connection.
        if ((this.connectionImplementation == null)) {
          this.Initialize();
        }
        return this.connectionImplementation;
      }
    }
    
    public override int ConnectionTimeout {
      get {
        // The timeout comes from the implementation, not from the builder.
        return this.DataConnection.GetTimeout();
      }
    }
    
    public override string Database {
      get {
        return this.DataConnection.GetCatalogName();
      }
    }
    
    public override string DataSource {
      get {
        return CDataOData.DataSourceName;
      }
    }
    
    protected override System.Data.Common.DbProviderFactory DbProviderFactory {
      get {
        return this.ProviderFactory;
      }
    }
    
    public ODataProviderFactory ProviderFactory {
      get {
        return ODataProviderFactory.Instance;
      }
    }
    
    public override string ServerVersion {
      get {
        return "21.0.8091.0";
      }
    }
    
    public override System.Data.ConnectionState State {
      get {
        // Only two states are reported: Closed when no implementation exists or IsOpen is false,
        // otherwise Open.
        System.Data.ConnectionState return_ = (((this.connectionImplementation == null) 
                        || !this.connectionImplementation.IsOpen()) 
                        ? System.Data.ConnectionState.Closed : System.Data.ConnectionState.Open);
        return return_;
      }
    }
    
    protected override System.Data.Common.DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel) {
      // Routes the base class's BeginTransaction to the typed overload below.
      return this.BeginTransaction(isolationLevel);
    }
    
    public static void RegisterFunction(IFunction function) {
      // Static: the function goes into FunctionRegistry for the whole process, not just for this
      // connection.
      FunctionRegistry.manuallyRegisterFunction(function);
    }
    
    public new ODataTransaction BeginTransaction(System.Data.IsolationLevel isolationLevel) {
      try {
        // A closed connection is opened as a side effect of beginning a transaction.
        if ((this.State != System.Data.ConnectionState.Open)) {
          this.Open();
        }
        // When the implementation reports SupportTransaction (default false), the isolation level
        // is passed as its integer enum value, for example ReadCommitted as 4096, and a
        // transaction is started. Otherwise the returned object carries no isolation level and
        // nothing is started on the implementation.
        if (this.connectionImplementation.Property(DbOptions.SupportTransaction, false)) {
          this.connectionImplementation.setIsolationLevel((int)isolationLevel);
          this.connectionImplementation.beginTransaction();
          this._transaction = new ODataTransaction(this, isolationLevel);
        }
        else {
          this._transaction = new ODataTransaction(this);
        }
      }
      catch (System.Exception e) {
        // All failures are rewrapped, including ArgumentException and DbException from Open, which
        // Open itself rethrows unchanged.
        throw CDataException.createException(e);
      }
      return this._transaction;
    }
    
    public override void EnlistTransaction(System.Transactions.Transaction transaction) {
    }
    
    public override void ChangeDatabase(string databaseName) {
    }
    
    public override void Close() {
      try {
        // The pending transaction is disposed first, before the base class closes the
        // implementation.
        if ((this._transaction != null)) {
          this._transaction.Dispose();
          this._transaction = null;
        }
        // State is sampled before and after the base close, so StateChange fires only on an actual
        // Open to Closed change; closing an already closed connection raises nothing.
        System.Data.ConnectionState originalState = this.State;
        base.Close();
        if ((originalState != this.State)) {
          this.OnStateChange(new System.Data.StateChangeEventArgs(originalState, this.State));
        }
      }
      catch (System.Exception e) {
        throw CDataException.createException(e);
      }
    }
    
    protected override System.Data.Common.DbCommand CreateDbCommand() {
      // Returns a new command with empty text bound to this connection; the connection is not
      // opened here.
      return new ODataCommand("", this);
    }
    
    public new ODataCommand CreateCommand() {
      // Same as CreateDbCommand but typed, so callers get an ODataCommand without a cast.
      return new ODataCommand("", this);
    }
    
    public override void Open() {
      // Opening an already open connection is a no-op and raises no StateChange event.
      if ((this.State == System.Data.ConnectionState.Open)) {
        return;
      }
      try {
        // When the pool holds no definition for this exact string, connection properties are
        // filled from the builder first; with a pooled definition they are left as they are.
        ConnectionDefinition definition = CDataODataConnectionPool.getInstance().find(this.connectionString);
        if ((definition == null)) {
          this.InitializeProperties();
        }
        System.Data.ConnectionState originalState = this.State;
        // base.Open does the actual work. StateChange fires only if State moved, for example from
        // Closed to Open.
        base.Open();
        if ((originalState != this.State)) {
          this.OnStateChange(new System.Data.StateChangeEventArgs(originalState, this.State));
        }
        return;
      }
      catch (System.ArgumentException) {
        // ArgumentException and DbException propagate unchanged; any other exception is wrapped.
        throw ;
      }
      catch (System.Data.Common.DbException) {
        throw ;
      }
      catch (System.Exception e) {
        throw CDataException.createException(e);
      }
    }
    
    internal override void Initialize() {
      // Properties must be filled before setOptions, since the new implementation receives the map
      // at that moment. Each call replaces the implementation reference with a new one.
      this.InitializeProperties();
      this.connectionImplementation = new ODataConnectionImplementation(CDataOData.ProviderPrefix);
      this.connectionImplementation.setOptions(this.connectionProperties);
    }
    
    internal void validateLicense() {
      // Returns at once when rtk_pass is already true. The runtime key then comes from the rtk
      // field, the builder's RTK, or the implementation's "rtk" property, in that order, each used
      // only while the earlier sources are empty. Both connString and connectionImplementation
      // must be non-null here.
      if ((this.rtk_pass == false)) {
        if (((string.IsNullOrEmpty(this.connString.RTK) == false) 
                    && (string.IsNullOrEmpty(rtk) == true))) {
          rtk = this.connString.RTK;
        }
        if ((string.IsNullOrEmpty(rtk) == true)) {
          rtk = this.connectionImplementation.GetConnectionProperty("rtk");
        }
        // A non-empty OEM key that passes IsValidOemKey satisfies the check on its own.
        string oem = this.connectionImplementation.GetConnectionProperty("OEMKey");
        if (!StringExtensions.isNullOrEmpty(oem)) {
          if (SecureConstants.IsValidOemKey(oem)) {
            this.rtk_pass = true;
            // OEM keys containing the "DataSync_" marker also replace FREE_ROW_LIMIT with the
            // TrialVersionRowsLimit property, using the current limit as the default.
            if (StringExtensions.contains(oem, "DataSync_", false)) {
              this.connectionImplementation.FREE_ROW_LIMIT = this.connectionImplementation.GetIntProperty("TrialVersionRowsLimit", this.connectionImplementation.FREE_ROW_LIMIT);
            }
          }
          else {
            // An invalid OEM key is only logged, and flow continues to the runtime key check
            // below.
            string logFile = this.connectionImplementation.GetConnectionProperty("logfile");
            if (!StringExtensions.isNullOrEmpty(logFile)) {
              try {
                Logger.getInstance(logFile).log(0, ("Error validating license: " + Environment.StackTrace));
              }
              catch (System.Exception ex) {
              }
            }
          }
        }
        // Runs whenever the OEM key did not pass. Validate throws for a key it rejects, and
        // rtk_pass is set only after it returns.
        if ((rtk_pass == false)) {
          try {
            SecureConstants.Validate(14, typeof(ODataConnection), rtk, ref this.daysLeft);
            this.rtk_pass = true;
          }
          catch (System.Exception lérr) {
            // The failure message is logged when a logfile property is set, and a logging failure
            // is ignored.
            string logFile = this.connectionImplementation.GetConnectionProperty("logfile");
            if (!StringExtensions.isNullOrEmpty(logFile)) {
              try {
                Logger.getInstance(logFile).log(0, ("Error validating license: " + lérr.Message));
              }
              catch (System.Exception ex) {
              }
            }
            // Rethrows with the original stack, so callers see Validate's own exception.
            throw ;
          }
        }
      }
    }
    
    public Hashtable GetLastResult() {
      // Returns the base class's statistics table as is.
      return this.getStatistics();
    }
    
    public new void TestConnection() {
      // Delegates to the base class's executeScalar and returns no result.
      this.executeScalar();
    }
    
    public void SetConnectionProperty(string name, object value) {
      // Always stores the value under its normalized static name, where InitializeProperties
      // leaves it in place unless the name is one of the builder's undocumented properties.
      this.connectionProperties.put(StringExtensions.getStaticPropertyName(name), value);
      // Only names starting with "_modify_", tested on the raw name, are also pushed to a live
      // implementation, as strings; for example ("_modify_x", 5) sends "5", and null becomes "".
      if (((this.connectionImplementation != null) 
                  && name.StartsWith("_modify_"))) {
        this.connectionImplementation.SetConnectionProperty(StringExtensions.getStaticPropertyName(name), value + "");
      }
    }
    
    public override DataTable GetSchema() {
      // The parameterless form returns the Columns collection, not the list of available
      // collections.
      return this.GetSchema(SchemaCollections.Columns);
    }
    
    public override DataTable GetSchema(string collection) {
      // Passes null restrictions to the full overload.
      return this.GetSchema(collection, null);
    }
    
    public override DataTable GetSchema(string collection, string[] restrictions) {
      System.Data.DataTable return_;
      try {
        // DbException passes through unchanged; any other failure is wrapped.
        return_ = this.getSchemaCollection(collection, restrictions);
      }
      catch (System.Data.Common.DbException) {
        throw ;
      }
      catch (System.Exception e) {
        throw CDataException.createException(e);
      }
      return return_;
    }
    
    public string Config(string config) {
      // Parses the config text and runs it through the base class's executeConfig, returning its
      // string unchanged.
      ConfigParser parser = new ConfigParser(config);
      return this.executeConfig(parser);
    }
    
    public static void ClearPool(ODataConnection connection) {
      // A null connection is ignored. The pool is cleared by the raw connectionString field, the
      // same key Open and ConnString use for lookups.
      if ((connection != null)) {
        CDataODataConnectionPool.getInstance().ClearPool(connection.connectionString);
      }
    }
    
    public static void ClearAllPools() {
      // Clears every definition held by the provider's connection pool.
      CDataODataConnectionPool.getInstance().ClearAll();
    }
    
    public object Clone() {
      // The clone gets the normalized ConnectionString and the current rtk, so it repeats the
      // constructor's license checks and starts closed, with no transaction of its own.
      object return_ = new ODataConnection(this.ConnectionString, this.rtk);
      return return_;
    }
    
    /// <summary>
    /// A null definition clears the schema resolver. The implementation is built here when there is
    /// none yet.
    /// </summary>
    public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
      if ((this.connectionImplementation == null)) {
        this.Initialize();
      }
      if ((schemaDefinition == null)) {
        this.connectionImplementation.SetSchemaResolver(null);
        return;
      }
      // The definition is wrapped in a SchemaDefinitionResolver, and each call replaces the
      // previous resolver.
      this.connectionImplementation.SetSchemaResolver(new SchemaDefinitionResolver(schemaDefinition));
    }
    
    public List<SQLWarning> GetWarnings() {
      return null;
    }
    
    public void ClearWarnings() {
    }
    
    public static void SetTokenStoreFactory(object factory) {
      // Static: the factory is wrapped in a ReflectiveTokenStoreFactory and installed on
      // ConnectionImplementation for every connection. Null is rejected before anything changes.
      if ((factory == null)) {
        throw new ArgumentNullException("Cannot assign null token store factory on connection");
      }
      ConnectionImplementation.setTokenStoreFactory(new ReflectiveTokenStoreFactory(factory));
    }
    
    private void InitializeProperties() {
      // Copies each builder property into connectionProperties as a string, but only for keys not
      // already present, so values set earlier through SetConnectionProperty or by a previous call
      // are kept. The builder comes from ConnString, so the first call may use pooled settings.
      ODataConnectionStringBuilder connStringBuilder = ((ODataConnectionStringBuilder)(this.ConnString));
      // Every block below follows the same pattern: normalize the name, skip it if the key is
      // already present, otherwise store the builder value's ToString.
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("AuthKey"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("AuthKey"), connStringBuilder.AuthKey.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("AuthScheme"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("AuthScheme"), connStringBuilder.AuthScheme.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("AuthToken"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("AuthToken"), connStringBuilder.AuthToken.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("AutoCache"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("AutoCache"), connStringBuilder.AutoCache.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("AzureADTenant"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("AzureADTenant"), connStringBuilder.AzureADTenant.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("AzureResource"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("AzureResource"), connStringBuilder.AzureResource.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("AzureTenant"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("AzureTenant"), connStringBuilder.AzureTenant.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("BrowsableSchemas"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("BrowsableSchemas"), connStringBuilder.BrowsableSchemas.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("CacheConnection"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("CacheConnection"), connStringBuilder.CacheConnection.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("CacheLocation"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("CacheLocation"), connStringBuilder.CacheLocation.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("CacheMetadata"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("CacheMetadata"), connStringBuilder.CacheMetadata.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("CacheProvider"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("CacheProvider"), connStringBuilder.CacheProvider.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("CacheTolerance"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("CacheTolerance"), connStringBuilder.CacheTolerance.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("CallbackURL"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("CallbackURL"), connStringBuilder.CallbackURL.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("ConnectionLifeTime"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("ConnectionLifeTime"), connStringBuilder.ConnectionLifeTime.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("ContinueOnError"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("ContinueOnError"), connStringBuilder.ContinueOnError.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("Cookies"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("Cookies"), connStringBuilder.Cookies.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("CustomHeaders"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("CustomHeaders"), connStringBuilder.CustomHeaders.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("CustomUrlParams"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("CustomUrlParams"), connStringBuilder.CustomUrlParams.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("DataFormat"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("DataFormat"), connStringBuilder.DataFormat.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("EnableAtomicBatchOperations"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("EnableAtomicBatchOperations"), connStringBuilder.EnableAtomicBatchOperations.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("FeedURL"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("FeedURL"), connStringBuilder.FeedURL.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("FirewallPassword"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("FirewallPassword"), connStringBuilder.FirewallPassword.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("FirewallPort"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("FirewallPort"), connStringBuilder.FirewallPort.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("FirewallServer"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("FirewallServer"), connStringBuilder.FirewallServer.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("FirewallType"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("FirewallType"), connStringBuilder.FirewallType.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("FirewallUser"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("FirewallUser"), connStringBuilder.FirewallUser.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("IncludeNavigationParentColumns"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("IncludeNavigationParentColumns"), connStringBuilder.IncludeNavigationParentColumns.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("IncludeReferenceColumn"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("IncludeReferenceColumn"), connStringBuilder.IncludeReferenceColumn.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("InitiateOAuth"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("InitiateOAuth"), connStringBuilder.InitiateOAuth.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("KerberosKDC"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("KerberosKDC"), connStringBuilder.KerberosKDC.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("KerberosKeytabFile"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("KerberosKeytabFile"), connStringBuilder.KerberosKeytabFile.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("KerberosRealm"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("KerberosRealm"), connStringBuilder.KerberosRealm.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("KerberosServiceKDC"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("KerberosServiceKDC"), connStringBuilder.KerberosServiceKDC.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("KerberosServiceRealm"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("KerberosServiceRealm"), connStringBuilder.KerberosServiceRealm.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("KerberosSPN"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("KerberosSPN"), connStringBuilder.KerberosSPN.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("KerberosTicketCache"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("KerberosTicketCache"), connStringBuilder.KerberosTicketCache.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("Location"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("Location"), connStringBuilder.Location.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("Logfile"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("Logfile"), connStringBuilder.Logfile.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("LogModules"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("LogModules"), connStringBuilder.LogModules.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("MaxLogFileCount"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("MaxLogFileCount"), connStringBuilder.MaxLogFileCount.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("MaxLogFileSize"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("MaxLogFileSize"), connStringBuilder.MaxLogFileSize.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("MaxRows"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("MaxRows"), connStringBuilder.MaxRows.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("NavigationPropertiesAsViews"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("NavigationPropertiesAsViews"), connStringBuilder.NavigationPropertiesAsViews.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthAccessToken"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthAccessToken"), connStringBuilder.OAuthAccessToken.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthAccessTokenSecret"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthAccessTokenSecret"), connStringBuilder.OAuthAccessTokenSecret.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthAccessTokenURL"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthAccessTokenURL"), connStringBuilder.OAuthAccessTokenURL.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthAuthorizationURL"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthAuthorizationURL"), connStringBuilder.OAuthAuthorizationURL.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthClientId"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthClientId"), connStringBuilder.OAuthClientId.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthClientSecret"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthClientSecret"), connStringBuilder.OAuthClientSecret.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthGrantType"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthGrantType"), connStringBuilder.OAuthGrantType.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthIncludeCallbackURL"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthIncludeCallbackURL"), connStringBuilder.OAuthIncludeCallbackURL.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthParams"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthParams"), connStringBuilder.OAuthParams.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthPasswordGrantMode"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthPasswordGrantMode"), connStringBuilder.OAuthPasswordGrantMode.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthRefreshToken"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthRefreshToken"), connStringBuilder.OAuthRefreshToken.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthRefreshTokenURL"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthRefreshTokenURL"), connStringBuilder.OAuthRefreshTokenURL.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthRequestTokenURL"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthRequestTokenURL"), connStringBuilder.OAuthRequestTokenURL.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthSettingsLocation"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthSettingsLocation"), connStringBuilder.OAuthSettingsLocation.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthVerifier"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthVerifier"), connStringBuilder.OAuthVerifier.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("OAuthVersion"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("OAuthVersion"), connStringBuilder.OAuthVersion.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("ODataVersion"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("ODataVersion"), connStringBuilder.ODataVersion.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("Offline"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("Offline"), connStringBuilder.Offline.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("Other"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("Other"), connStringBuilder.Other.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("Pagesize"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("Pagesize"), connStringBuilder.Pagesize.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("Password"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("Password"), connStringBuilder.Password.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("PoolIdleTimeout"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("PoolIdleTimeout"), connStringBuilder.PoolIdleTimeout.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("PoolMaxSize"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("PoolMaxSize"), connStringBuilder.PoolMaxSize.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("PoolMinSize"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("PoolMinSize"), connStringBuilder.PoolMinSize.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("PoolWaitTime"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("PoolWaitTime"), connStringBuilder.PoolWaitTime.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("ProxyAuthScheme"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("ProxyAuthScheme"), connStringBuilder.ProxyAuthScheme.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("ProxyAutoDetect"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("ProxyAutoDetect"), connStringBuilder.ProxyAutoDetect.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("ProxyExceptions"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("ProxyExceptions"), connStringBuilder.ProxyExceptions.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("ProxyPassword"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("ProxyPassword"), connStringBuilder.ProxyPassword.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("ProxyPort"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("ProxyPort"), connStringBuilder.ProxyPort.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("ProxyServer"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("ProxyServer"), connStringBuilder.ProxyServer.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("ProxySSLType"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("ProxySSLType"), connStringBuilder.ProxySSLType.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("ProxyUser"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("ProxyUser"), connStringBuilder.ProxyUser.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("PseudoColumns"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("PseudoColumns"), connStringBuilder.PseudoColumns.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("Readonly"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("Readonly"), connStringBuilder.Readonly.ToString());
      }
      // The builder's RTK is copied into the map like the other entries, while validateLicense
      // reads the builder's RTK directly.
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("RTK"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("RTK"), connStringBuilder.RTK.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("ServerTimeZone"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("ServerTimeZone"), connStringBuilder.ServerTimeZone.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("SharePointSSODomain"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("SharePointSSODomain"), connStringBuilder.SharePointSSODomain.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("SharePointUseSSO"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("SharePointUseSSO"), connStringBuilder.SharePointUseSSO.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("SSLClientCert"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("SSLClientCert"), connStringBuilder.SSLClientCert.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("SSLClientCertPassword"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("SSLClientCertPassword"), connStringBuilder.SSLClientCertPassword.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("SSLClientCertSubject"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("SSLClientCertSubject"), connStringBuilder.SSLClientCertSubject.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("SSLClientCertType"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("SSLClientCertType"), connStringBuilder.SSLClientCertType.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("SSLServerCert"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("SSLServerCert"), connStringBuilder.SSLServerCert.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("StoredProceduresAsViews"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("StoredProceduresAsViews"), connStringBuilder.StoredProceduresAsViews.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("SupportEnhancedSQL"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("SupportEnhancedSQL"), connStringBuilder.SupportEnhancedSQL.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("SupportsExpand"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("SupportsExpand"), connStringBuilder.SupportsExpand.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("SupportsFormulas"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("SupportsFormulas"), connStringBuilder.SupportsFormulas.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("Tables"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("Tables"), connStringBuilder.Tables.ToString());
      }
      // For example, a Timeout property holding 60 is stored as the string "60".
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("Timeout"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("Timeout"), connStringBuilder.Timeout.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("URL"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("URL"), connStringBuilder.URL.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("UseClientSidePaging"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("UseClientSidePaging"), connStringBuilder.UseClientSidePaging.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("UseConnectionPooling"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("UseConnectionPooling"), connStringBuilder.UseConnectionPooling.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("UseEtags"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("UseEtags"), connStringBuilder.UseEtags.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("User"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("User"), connStringBuilder.User.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("UseSimpleNames"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("UseSimpleNames"), connStringBuilder.UseSimpleNames.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("Verbosity"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("Verbosity"), connStringBuilder.Verbosity.ToString());
      }
      if (!this.connectionProperties.ContainsKey(StringExtensions.getStaticPropertyName("Views"))) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName("Views"), connStringBuilder.Views.ToString());
      }
      // Unlike the entries above, undocumented properties overwrite any existing value, including
      // ones set through SetConnectionProperty.
      foreach (KeyValuePair<string, string> entry in connStringBuilder.UndocumentedProperties) {
        this.connectionProperties.put(StringExtensions.getStaticPropertyName(entry.Key), entry.Value);
      }
    }
  }
}
