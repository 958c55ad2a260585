/*
 * ADO.NET connection for the Access provider. The constructor stores the connection string in H
 * and runs a licence check, taken from the OEMKey setting, an explicit runtime key or
 * LicenseManager. ConnString turns H into an AccessConnectionStringBuilder. InitializeProperties
 * copies its settings into the property map v. Initialize hands v to a new AccessDataConnection
 * kept in L, and most members create L lazily through DataConnection. Open consults the connection
 * pool keyed by H. BeginTransaction keeps the transaction it creates so that Close can dispose it
 * first. AccessConnectionExtraValues is the LicenseProvider that LicenseManager.Validate uses for
 * this type.
 */
namespace System.Data.CData.Access {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Data;
    using System.Data.Common;
    using System.Runtime.InteropServices;
    using System.Transactions;
    using System.Security;
    using System.Management;
    using global::EvdeFen.Sql;
    using dcp210L;



    /// <summary>
    /// Because of this attribute, every LicenseManager.Validate call for this type, including the
    /// two in the constructor, goes through AccessConnectionExtraValues.GetLicense.
    /// </summary>
    [LicenseProvider(typeof(AccessConnectionExtraValues))]
    [Designer("System.Data.CData.Access.AccessConnectionDesigner, System.Data.CData.Access.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    [ToolboxItem("System.Data.CData.Access.AccessConnectionToolboxItem, System.Data.CData.Access.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    public class AccessConnection : QC, IDbConnection, ICloneable {

        /// <summary>
        /// Information about the component. Click to visit the product web page.
        /// </summary>
        [ParenthesizePropertyName(true), Editor(typeof(AboutAccessConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor)), DefaultValue("CData ADO.NET Provider for Access 2021 - www.cdata.example"), Description("Information about the component. Click to visit the product web page.")]
        public string About {
            // The value is fixed; it does not depend on any connection state.
            get {
                 return "CData ADO.NET Provider for Access 2021 [Build 8091]"; 
            }
            // Assignments are discarded, so designers can write the property without changing
            // anything.
            set {
            }
        }

        /// <summary>
        /// Runtime licence key for this instance. It may come from the constructor argument,
        /// RuntimeLicense, the connection string's RTK, or the "rtk" connection property.
        /// </summary>
        string rtk;
        /// <summary>
        /// The last transaction returned by BeginTransaction; Close disposes it and resets it to
        /// null.
        /// </summary>
        AccessTransaction _transaction;
        /// <summary>
        /// Set only in the design-time branch of the constructor, from LicenseManager.Validate.
        /// </summary>
        private System.ComponentModel.License license;
        /// <summary>
        /// Private token passed to LockContext and UnlockContext, so only this class can release
        /// the licence context it locks.
        /// </summary>
        static readonly object licenseManagerLock = new object();

        /// <summary>
        /// Runs once per AppDomain, before the first use of the type, so MessageLanguage.t receives
        /// "en" before any connection exists.
        /// </summary>
        static AccessConnection() {
            MessageLanguage.t("en");
        }

        /// <summary>
        /// Initializes a new instance of the AccessConnection class.
        /// </summary>
        public AccessConnection() : this("") {
        }

        ~AccessConnection() {
        }
        /// <summary>
        /// Passes a null runtime key, so the constructor uses the LicenseManager path unless an
        /// OEMKey in the string succeeds.
        /// </summary>
        public AccessConnection(AccessConnectionStringBuilder settings) : this(settings.ConnectionString, null) {
        }

        public AccessConnection(AccessConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) {
        }
        /// <summary>
        /// Same as the builder overload, but for a raw connection string.
        /// </summary>
        public AccessConnection(string connectionString) : this(connectionString, null) {
        }

        /// <summary>
        /// Cached builder that ConnString returns. w reads its RTK, so ConnString must have run
        /// before w is called.
        /// </summary>
        internal AccessConnectionStringBuilder connString = null;
        /// <summary>
        /// Once true, w skips every licence step for this instance.
        /// </summary>
        private bool rtk_pass = false;

        /// <summary>
        /// Starts at -1; the LbD.s overload in the constructor and in w writes it by reference.
        /// </summary>
        private int daysLeft = -1;
        /// <summary>
        /// A licence failure in the design-time Validate call or the rtk call propagates out of
        /// this constructor. Failures in the OEMKey scan and in the runtime Validate call are
        /// swallowed.
        /// </summary>
        public AccessConnection(string connectionString, string rtk) {
            System.Type lockType = null;
            // H is set before any check, so it is available even when the OEMKey branch returns
            // early.
            this.H = connectionString;
            try {
                // The string is parsed only when tZ.JS reports false for it and "OEMKey" appears
                // anywhere in it, ignoring case.
                if (((!tZ.JS(connectionString) && (connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1)) == true)) {
                    Ak parser;
                    Au pair;
                    // Parser.U yields one pair at a time until it returns null; tZ.sU matches each
                    // pair's key l against "OEMKey".
                    for (parser = new Ak(connectionString); ((pair = parser.U()) != null); ) {
                        if (tZ.sU("OEMKey", pair.l)) {
                            string oemKey = pair.n;
                            if ((oemKey != null)) {
                                // If LbD.R accepts the key, the constructor returns at once: rtk
                                // stays unset and LicenseManager is never consulted.
                                if ((LbD.R(oemKey) == true)) {
                                    this.rtk_pass = true;
                                    return;
                                }
                                // A rejected key is only written to the log file when a "logfile"
                                // connection property is set; logging errors are ignored.
                                if ((tZ.JS(this.L.GetConnectionProperty("logfile")) == false)) {
                                    try {
                                        bn.y(this.L.GetConnectionProperty("logfile")).n(0, ("Error validating license: " + Environment.StackTrace));
                                    }
                                    catch (System.Exception) {
                                    }
                                }
                            }
                            // Only the first OEMKey pair is examined, whether or not it was
                            // accepted.
                            break;
                        }
                    }
                }
            }
            catch (System.Exception) {
            }
            // An explicit runtime key takes precedence over LicenseManager. If LbD.s throws,
            // rtk_pass stays false and the exception leaves the constructor.
            if ((rtk != null)) {
                this.rtk = rtk;
                LbD.s(15, typeof(AccessConnection), rtk, ref this.daysLeft);
                this.rtk_pass = true;
            }
            else {
                // At runtime, LicenseManager's process-wide context is swapped, so the Monitor on
                // the LicenseManager type serialises this with other code that locks the same
                // object.
                if ((System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime)) {
                    bool lockTaken = false;
                    try {
                        System.Threading.Monitor.Enter(lockType = typeof(System.ComponentModel.LicenseManager), ref lockTaken);
                        // The caller's context is saved so that the finally block can put it back
                        // after validation.
                        System.ComponentModel.LicenseContext previousContext = System.ComponentModel.LicenseManager.CurrentContext;
                        try {
                            // LbM becomes the licence context for the Validate call below;
                            // GetLicense then asks it for a saved key.
                            System.ComponentModel.LicenseManager.CurrentContext = new LbM();
                            // The context is locked so that other code cannot replace it while
                            // Validate runs.
                            System.ComponentModel.LicenseManager.LockContext(licenseManagerLock);
                            System.ComponentModel.LicenseManager.Validate(typeof(AccessConnection), this);
                        }
                        catch (System.Exception) {
                        }
                        finally {
                            // LicenseManager rejects a CurrentContext change while the context is
                            // locked, so the unlock must come before the restore on the next line.
                            System.ComponentModel.LicenseManager.UnlockContext(licenseManagerLock);
                            System.ComponentModel.LicenseManager.CurrentContext = previousContext;
                        }
                    }
                    finally {
                        // lockTaken guards against calling Exit when Enter did not acquire the
                        // lock.
                        if ((lockTaken == true)) {
                            System.Threading.Monitor.Exit(lockType);
                        }
                    }
                }
                else {
                    // In design mode, Validate is called without a try block, so a licence failure
                    // here aborts construction.
                    this.license = System.ComponentModel.LicenseManager.Validate(typeof(AccessConnection), this);
                }
            }
        }

        /// <summary>
        /// Forwards Log Messages from the underlying services.
        /// </summary>
        public event QC.Sp Log  {
            // Handlers are stored in the inherited T delegate field.
            add {
                this.T += value;
            }
            remove {
                this.T -= value;
                // When the last handler is removed from a connection whose L already exists, L.d
                // receives null.
                if (((this.T == null) 
                            && (this.L != null))) {
                    this.L.d(null);
                }
            }
        }

        /// <summary>
        /// Notifies of a schema transformation
        /// </summary>
        public event SyncTransformEventHandler SyncTransformSchema {
            add {
                // Delegate.Combine returns a new multicast delegate, which is written back to r;
                // Remove does the same.
                this.r = ((SyncTransformEventHandler)(System.Delegate.Combine(this.r, value)));
            }
            remove {
                this.r = ((SyncTransformEventHandler)(System.Delegate.Remove(this.r, value)));
            }
        }

        /// <summary>
        /// Notifies of a row transformation
        /// </summary>
        public event SyncTransformEventHandler SyncTransformRow {
            add {
                this.asl = ((SyncTransformEventHandler)(System.Delegate.Combine(this.asl, value)));
            }
            remove {
                this.asl = ((SyncTransformEventHandler)(System.Delegate.Remove(this.asl, value)));
            }
        }

        /// <summary>
        /// Runtime license key (derived automatically from the development license).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false), Category("Access"), DefaultValue(""), Description("Runtime license key (derived automatically from the development license).")]
        public string RuntimeLicense {
            // A non-empty cached key is returned as it is. Otherwise LbD.w(15, …) derives a key,
            // keyStatus is ignored, and any error is swallowed.
            get {
                if (((this.rtk != null) 
                            && (this.rtk.Length > 0))) {
                    return this.rtk;
                }
                try {
                    int keyStatus = 0;
                    this.rtk = LbD.w(15, typeof(AccessConnection), ref keyStatus);
                }
                catch (System.Exception) {
                }
                // Callers never get null; "" means no key could be found.
                return ((this.rtk == null) ? "" : this.rtk);
            }
            // Null and "" leave the key unchanged. "-" is first stored, since it is non-empty, and
            // then cleared to null by the next check. For example, setting "ABC" then "-" leaves
            // rtk null, and a later get derives a key again.
            set {
                if (((value != null) 
                            && (value.Length > 0))) {
                    this.rtk = value;
                }
                if ((("-".Equals(value) == true) == true)) {
                    this.rtk = null;
                }
            }
        }

        /// <summary>
        /// True only when LbD.s(15, rtk) returns 0; any other result gives false.
        /// </summary>
        public bool CheckRuntimeLicense {
            get {
                int daysLeft = LbD.s(15, this.rtk);
                if ((daysLeft == 0)) {
                    return true;
                }
                else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the connection-specific option settings of the connection.
        /// </summary>
        internal override DbConnectionStringBuilder ConnString {
            // Only the first call, when the cache is empty, may reuse a pooled builder (ayd of the
            // pool entry for H). Every later call replaces the cache with a new builder parsed
            // from H.
            get {
                if ((this.connString == null)) {
                    AA pooled = ConnectionPool.y().p(H);
                    if (((pooled != null) 
                                && (pooled.ayd != null))) {
                        connString = ((AccessConnectionStringBuilder)(pooled.ayd));
                        return connString;
                    }
                    this.connString = new AccessConnectionStringBuilder(H);
                    return connString;
                }
                else {
                    this.connString = new AccessConnectionStringBuilder(H);
                    return connString;
                }
            }
        }

        /// <summary>
        /// Gets or sets the connection string used to establish the initial connection. The exact format of a connection string depends on the specific DbConnection.
        /// </summary>
        public override string ConnectionString {
            get {
                // Returns the builder's ConnectionString, so the text can differ in form from what
                // was assigned.
                AccessConnectionStringBuilder builder = ((AccessConnectionStringBuilder)(this.ConnString));
                return builder.ConnectionString;
            }
            set {
                // s() runs before H changes, while the old string is still in place.
                this.s();
                this.H = value;
            }
        }

        /// <summary>
        /// Gets a DataConnection based on the specified connection string.
        /// </summary>
        internal override Xv DataConnection {
            // Reading this creates L on first use, so properties such as ConnectionTimeout and
            // Database initialize the connection.
            get {
                if ((this.L == null)) {
                    Initialize();
                }
                return this.L;
            }
        }

        /// <summary>
        /// Gets the time to wait while trying to establish a connection before terminating the attempt and generating an error.
        /// </summary>
        [Browsable(false)]
        public override int ConnectionTimeout {
            get {
                return this.DataConnection.aG();
            }
        }

        /// <summary>
        /// Gets the name of the current database and/or and the default database to be used when a connection is open.
        /// </summary>
        public override string Database {
            get {
                return this.DataConnection.GetCatalogName();
            }
        }

        /// <summary>
        /// Gets the name of the database server to which to connect.
        /// </summary>
        public override string DataSource {
            get {
                // Comes from LbE.F, not from the connection string.
                return LbE.F;
            }
        }

        /// <summary>
        /// Represents a set of methods for creating DbProviderFactory instances.
        /// </summary>
        protected override System.Data.Common.DbProviderFactory DbProviderFactory {
            get {
                return this.ProviderFactory;
            }
        }

        public AccessProviderFactory ProviderFactory {
            get {
                return AccessProviderFactory.Instance;
            }
        }

        /// <summary>
        /// Gets a string that represents the version of the server to which the connection is open.
        /// </summary>
        public override string ServerVersion {
            get {
                 return "21.0.8091.0"; 
            }
        }

        /// <summary>
        /// Gets a string that represents the current state of the connection.
        /// </summary>
        [Browsable(false)]
        public override ConnectionState State {
            // L null or L.F() false gives 0, which is ConnectionState.Closed; otherwise 1, which
            // is ConnectionState.Open. No other states are reported.
            get {
                int stateValue;
                if (((this.L == null) 
                            || (this.L.F() == false))) {
                    stateValue = 0;
                }
                else {
                    stateValue = 1;
                }
                return ((ConnectionState)(stateValue));
            }
        }

        /// <summary>
        /// When overridden in a derived class, starts a database transaction.
        /// </summary>
        protected override System.Data.Common.DbTransaction BeginDbTransaction(System.Data.IsolationLevel isolationLevel) {
            // DbConnection.BeginTransaction routes here, so both entry points share the typed
            // implementation below.
            return this.BeginTransaction(isolationLevel);
        }

        public static void RegisterFunction(IFunction function) {
            // The function goes into GlobalFunctionRegistry through a static call, not into this
            // instance.
            GlobalFunctionRegistry.E(function);
        }

        /// <summary>
        /// Begins a database transaction.
        /// </summary>
        public AccessTransaction BeginTransaction(System.Data.IsolationLevel isolationLevel) {
            // Opens the connection implicitly when needed, so a transaction can be begun on a
            // closed connection.
            try {
                if ((this.State != ConnectionState.Open)) {
                    this.Open();
                }
                // When DbOptions.SupportTransaction is false, the default used here, no isolation
                // level is sent to L and the transaction is built without one.
                if ((this.L.BH(DbOptions.SupportTransaction, false) == true)) {
                    // The IsolationLevel enum is passed to L.V as its integer value, before L.G
                    // runs.
                    this.L.V(((int)(isolationLevel)));
                    this.L.G();
                    this._transaction = new AccessTransaction(this, isolationLevel);
                }
                else {
                    this._transaction = new AccessTransaction(this);
                }
                return this._transaction;
            }
            catch (System.Exception ex) {
                // Any failure, including one from the implicit Open, is rethrown as the result of
                // DbExceptionFactory.t.
                throw DbExceptionFactory.t(ex);
            }
        }

        /// <summary>
        /// Distributed transactions are not supported; the call has no effect.
        /// </summary>
        public override void EnlistTransaction(System.Transactions.Transaction transaction) {
        }

        /// <summary>
        /// Changing the database is not supported; the call has no effect.
        /// </summary>
        public override void ChangeDatabase(string databaseName) {
        }

        /// <summary>
        /// Closes the connection to the database.
        /// </summary>
        public override void Close() {
            // The pending transaction is disposed before the connection closes, so it never
            // outlives the connection.
            try {
                if ((this._transaction != null)) {
                    this._transaction.Dispose();
                    this._transaction = null;
                }
                // State is captured before base.Close, so StateChange fires only when closing
                // changed it; closing an already-closed connection raises no event.
                ConnectionState oldState = this.State;
                base.Close();
                if ((oldState != this.State)) {
                    this.OnStateChange(new System.Data.StateChangeEventArgs(oldState, this.State));
                }
            }
            catch (System.Exception e) {
                // Failures from disposing the transaction or from closing are both rethrown
                // through DbExceptionFactory.t.
                throw DbExceptionFactory.t(e);
            }
        }

        /// <summary>
        /// Creates and returns a System.Data.CData.Access.AccessCommand object associated with the connection.
        /// </summary>
        protected override System.Data.Common.DbCommand CreateDbCommand() {
            // The command starts with empty text and is bound to this connection.
            return new AccessCommand("", this);
        }

        public AccessCommand CreateCommand() {
            return new AccessCommand("", this);
        }

        /// <summary>
        /// Opens a database connection with the property settings specified by the System.Data.CData.Access.AccessConnection.ConnectionString.
        /// </summary>
        public override void Open() {
            // Opening an open connection returns early and raises no StateChange.
            if ((this.State == ConnectionState.Open)) {
                return;
            }
            try {
                // InitializeProperties runs only when the pool holds no entry for H, so a pooled
                // connection keeps the properties it already had.
                AA pooled = ConnectionPool.y().p(H);
                if ((pooled == null)) {
                    this.InitializeProperties();
                }
                ConnectionState oldState = this.State;
                base.Open();
                if ((oldState != this.State)) {
                    this.OnStateChange(new System.Data.StateChangeEventArgs(oldState, this.State));
                }
            }
            catch (ArgumentException) {
                // ArgumentException and DbException are rethrown unchanged; everything else goes
                // through DbExceptionFactory.t.
                throw;
            }
            catch (DbException) {
                throw;
            }
            catch (System.Exception ex) {
                throw DbExceptionFactory.t(ex);
            }
        }

        /// <summary>
        /// v must be fully populated before L.c receives it, which is why InitializeProperties
        /// comes first.
        /// </summary>
        internal override void Initialize() {
            this.InitializeProperties();
            this.L = new AccessDataConnection(LbE.etm);
            L.c(v);
        }

        /// <summary>
        /// Requires connString and L to be non-null, since both are read directly. Checks run in
        /// this order: the connection-string RTK, the "rtk" property, the OEMKey property, and then
        /// LbD.s.
        /// </summary>
        internal void w() {
            if ((this.rtk_pass == false)) {
                // The RTK from the connection string is used only when no key is cached yet.
                if (((string.IsNullOrEmpty(this.connString.RTK) == false) 
                            && string.IsNullOrEmpty(this.rtk))) {
                    this.rtk = this.connString.RTK;
                }
                if (string.IsNullOrEmpty(this.rtk)) {
                    this.rtk = this.L.GetConnectionProperty("rtk");
                }
                string oem = this.L.GetConnectionProperty("OEMKey");
                if ((tZ.JS(oem) == false)) {
                    // An accepted OEM key ends the checks. If its text starts with "DataSync_" per
                    // tZ.p, L.aui is also replaced by Ox("TrialVersionRowsLimit", aui), where the
                    // current aui is passed as the second argument.
                    if ((LbD.R(oem) == true)) {
                        this.rtk_pass = true;
                        if ((tZ.p(oem, "DataSync_", false) == true)) {
                            this.L.aui = this.L.Ox("TrialVersionRowsLimit", this.L.aui);
                        }
                    }
                    else {
                        string logFile = this.L.GetConnectionProperty("logfile");
                        if ((tZ.JS(logFile) == false)) {
                            try {
                                bn.y(logFile).n(0, ("Error validating license: " + Environment.StackTrace));
                            }
                            catch (System.Exception) {
                            }
                        }
                    }
                }
                // Reached when no OEM key was accepted; LbD.s then validates whatever rtk holds,
                // which may still be null or empty.
                if ((this.rtk_pass == false)) {
                    try {
                        LbD.s(15, typeof(AccessConnection), this.rtk, ref this.daysLeft);
                        this.rtk_pass = true;
                    }
                    catch (System.Exception ex) {
                        string logFile = this.L.GetConnectionProperty("logfile");
                        if ((tZ.JS(logFile) == false)) {
                            try {
                                bn.y(logFile).n(0, ("Error validating license: " + ex.Message));
                            }
                            catch (System.Exception) {
                            }
                        }
                        // The failure is logged with its message when a log file is set, then
                        // rethrown so that the caller sees the licence error.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the SQLInfo from the last executed query.
        /// </summary>
        public Hashtable GetLastResult() {
            // Returns the inherited h() result unchanged.
            return this.h();
        }

        /// <summary>
        /// Test connection to data source.
        /// </summary>
        public void TestConnection() {
            this.p();
        }

        /// <summary>
        /// Every property is stored in v under its tZ.JC form. Only names starting with "_modify_"
        /// (case-sensitive) also go to an existing L at once, with the value converted by
        /// string.Concat, so null becomes "".
        /// </summary>
        public void SetConnectionProperty(string name, object value) {
            v.y(tZ.JC(name), value);
            if (((this.L != null) 
                        && name.StartsWith("_modify_"))) {
                this.L.SetConnectionProperty(tZ.JC(name), string.Concat((object)value));
            }
        }

        /// <summary>
        /// Returns database schema information.
        /// </summary>
        public override DataTable GetSchema() {
            // With no arguments, the MetaDataCollections collection is returned.
            return this.GetSchema(SchemaCollectionNames.MetaDataCollections);
        }

        /// <summary>
        /// Returns database schema information.
        /// </summary>
        public override DataTable GetSchema(string collection) {
            return this.GetSchema(collection, null);
        }

        public override DataTable GetSchema(string collection, string[] restrictions) {
            try {
                // DbException passes through unchanged; any other exception is rethrown through
                // DbExceptionFactory.t.
                return this.h(collection, restrictions);
            }
            catch (DbException) {
                throw;
            }
            catch (System.Exception ex) {
                throw DbExceptionFactory.t(ex);
            }
        }

        public string Config(string config) {
            // The config text is wrapped in a ConfigRequest, and the inherited V method returns
            // the reply.
            ConfigRequest request = new ConfigRequest(config);
            return this.V(request);
        }

        /// <summary>
        /// Empties the indicated connection pool. If the pool does not exist, this method has no effect.
        /// </summary>
        public static void ClearPool(AccessConnection connection) {
            // A null connection is ignored; otherwise the pool keyed by its H is cleared.
            if ((connection != null)) {
                ConnectionPool.y().ClearPool(connection.H);
            }
        }

        /// <summary>
        /// Disables connection pooling for the entire connection factory and clears all pools. In-use connections are disposed when they are returned to the pool.
        /// </summary>
        public static void ClearAllPools() {
            ConnectionPool.y().ClearAll();
        }

        /// <summary>
        /// Creates a copy of the connection.
        /// </summary>
        public object Clone() {
            // The clone receives this connection's rtk, so a non-null key takes the explicit-key
            // path in the constructor. A null key runs the OEMKey and LicenseManager checks again.
            // The string passed is the builder's form from ConnectionString.
            object copy = new AccessConnection(this.ConnectionString, this.rtk);
            return copy;
        }

        /// <summary>
        /// Sets the schema definition to use.
        /// </summary>
        public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
            // Creates L first when needed, so the definition can be set before Open.
            if ((this.L == null)) {
                Initialize();
            }
            // Null clears any definition on L; otherwise the definition is wrapped in a
            // SchemaDefinitionReader, which L then reads through If and uv.
            if ((schemaDefinition == null)) {
                L.l(null);
            }
            else {
                L.l(new SchemaDefinitionReader(schemaDefinition));
            }
        }

        /// <summary>
        /// Gets a list of SQLWarnings based on the last executed query.
        /// </summary>
        public List<SQLWarning> GetWarnings() {
            // Callers receive null, not an empty list.
            return null;
        }

        /// <summary>
        /// Clear the warnings on the given connection.
        /// </summary>
        public void ClearWarnings() {
        }

        /// <summary>
        /// setTokenStoreFactory - User gets to decide what kind of Token Store used and how to
        /// engage it for the 'Connection' class that is instantiated by the use.
        /// </summary>
        public static void SetTokenStoreFactory(object factory) {
            // A null factory is rejected before anything reaches Xv.
            if ((factory == null)) {
                throw new ArgumentNullException("Cannot assign null token store factory on connection");
            }
            // The factory is wrapped in PP and passed to the static Xv.y, not stored on this
            // connection.
            Xv.y(new PP(factory));
        }

        private void InitializeProperties() {
            // Each named setting below is added only when v lacks that key, so values set earlier
            // through SetConnectionProperty take precedence over the builder.
            AccessConnectionStringBuilder csb = ((AccessConnectionStringBuilder)(this.ConnString));
            if ((v.ContainsKey(tZ.JC("BrowsableSchemas")) == false)) {
                v.y(tZ.JC("BrowsableSchemas"), csb.BrowsableSchemas.ToString());
            }
            if ((v.ContainsKey(tZ.JC("ConnectionLifeTime")) == false)) {
                v.y(tZ.JC("ConnectionLifeTime"), csb.ConnectionLifeTime.ToString());
            }
            if ((v.ContainsKey(tZ.JC("DataSource")) == false)) {
                v.y(tZ.JC("DataSource"), csb.DataSource.ToString());
            }
            if ((v.ContainsKey(tZ.JC("Location")) == false)) {
                v.y(tZ.JC("Location"), csb.Location.ToString());
            }
            if ((v.ContainsKey(tZ.JC("Logfile")) == false)) {
                v.y(tZ.JC("Logfile"), csb.Logfile.ToString());
            }
            if ((v.ContainsKey(tZ.JC("LogModules")) == false)) {
                v.y(tZ.JC("LogModules"), csb.LogModules.ToString());
            }
            if ((v.ContainsKey(tZ.JC("MaxLogFileCount")) == false)) {
                v.y(tZ.JC("MaxLogFileCount"), csb.MaxLogFileCount.ToString());
            }
            if ((v.ContainsKey(tZ.JC("MaxLogFileSize")) == false)) {
                v.y(tZ.JC("MaxLogFileSize"), csb.MaxLogFileSize.ToString());
            }
            if ((v.ContainsKey(tZ.JC("MaxRows")) == false)) {
                v.y(tZ.JC("MaxRows"), csb.MaxRows.ToString());
            }
            if ((v.ContainsKey(tZ.JC("Other")) == false)) {
                v.y(tZ.JC("Other"), csb.Other.ToString());
            }
            if ((v.ContainsKey(tZ.JC("PoolIdleTimeout")) == false)) {
                v.y(tZ.JC("PoolIdleTimeout"), csb.PoolIdleTimeout.ToString());
            }
            if ((v.ContainsKey(tZ.JC("PoolMaxSize")) == false)) {
                v.y(tZ.JC("PoolMaxSize"), csb.PoolMaxSize.ToString());
            }
            if ((v.ContainsKey(tZ.JC("PoolMinSize")) == false)) {
                v.y(tZ.JC("PoolMinSize"), csb.PoolMinSize.ToString());
            }
            if ((v.ContainsKey(tZ.JC("PoolWaitTime")) == false)) {
                v.y(tZ.JC("PoolWaitTime"), csb.PoolWaitTime.ToString());
            }
            if ((v.ContainsKey(tZ.JC("Readonly")) == false)) {
                v.y(tZ.JC("Readonly"), csb.Readonly.ToString());
            }
            if ((v.ContainsKey(tZ.JC("RTK")) == false)) {
                v.y(tZ.JC("RTK"), csb.RTK.ToString());
            }
            if ((v.ContainsKey(tZ.JC("SupportEnhancedSQL")) == false)) {
                v.y(tZ.JC("SupportEnhancedSQL"), csb.SupportEnhancedSQL.ToString());
            }
            if ((v.ContainsKey(tZ.JC("Tables")) == false)) {
                v.y(tZ.JC("Tables"), csb.Tables.ToString());
            }
            if ((v.ContainsKey(tZ.JC("UseConnectionPooling")) == false)) {
                v.y(tZ.JC("UseConnectionPooling"), csb.UseConnectionPooling.ToString());
            }
            if ((v.ContainsKey(tZ.JC("Verbosity")) == false)) {
                v.y(tZ.JC("Verbosity"), csb.Verbosity.ToString());
            }
            if ((v.ContainsKey(tZ.JC("Views")) == false)) {
                v.y(tZ.JC("Views"), csb.Views.ToString());
            }
            // Undocumented properties have no ContainsKey check and overwrite existing entries.
            // For example, an earlier SetConnectionProperty("Foo", "1") is replaced when the
            // builder lists Foo=2.
            foreach (KeyValuePair<string, string> de in csb.UndocumentedProperties) {
                v.y(tZ.JC(de.Key), de.Value);
            }
        }
    }

    // License provider.
    internal sealed class AccessConnectionExtraValues : LicenseProvider {

        /// <summary>
        /// Returns null only when the context is null. At runtime, a saved key is returned first.
        /// Otherwise a key from LbD.w(1, …) is saved into the context, and an LbP with no key bytes
        /// is returned.
        /// </summary>
        public override System.ComponentModel.License GetLicense(System.ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions) {
            int keyStatus = 0;
            System.ComponentModel.License savedLicense = null;
            if ((null == context)) {
                return null;
            }
            if ((context.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime)) {
                string key = null;
                try {
                    // Errors while reading the saved key are swallowed, and the method continues
                    // as if no key existed.
                    key = context.GetSavedLicenseKey(type, null);
                }
                catch (System.Exception) {
                }
                if ((key != null)) {
                    // The key's bytes in Encoding.Default are followed by a NUL character; for
                    // example, "AB" becomes the three bytes for 'A', 'B' and 0.
                    savedLicense = new LbP(System.Text.Encoding.Default.GetBytes((key + "\0")));
                    // The instance is cast to AccessConnection, so this provider works only for
                    // that type; the key is also copied into its RuntimeLicense.
                    AccessConnection connection = ((AccessConnection)(instance));
                    connection.RuntimeLicense = key;
                }
                if ((savedLicense != null)) {
                    return savedLicense;
                }
            }
            if ((savedLicense == null)) {
                string key = null;
                try {
                    key = LbD.w(1, type, ref keyStatus);
                }
                catch (System.Exception) {
                }
                if ((key != null)) {
                    // The derived key is saved into the context only when LbD.w produced one;
                    // errors from LbD.w are swallowed.
                    context.SetSavedLicenseKey(type, key);
                }
            }
            return new LbP(null);
        }
    }
}
