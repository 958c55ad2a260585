/*
 * Exposes a REST-backed SQL engine as an ADO.NET connection. The connection string is parsed into
 * a builder, copied into the base class's `_properties` bag, and handed to a lazily created
 * `CoreConnection`, which does the actual work behind `Open`, transactions, schema queries and
 * commands. Each constructor runs a license check first. It tries an OEMKey in the connection
 * string, then an explicit runtime key, then `LicenseManager`. `ValidateLicense` repeats the key
 * checks later, once `connString` and `_coreConnection` exist. `Open` and `Close` delegate to the
 * base class and raise `StateChange` only when the reported `State` actually changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;


using EvdeFen.Sql;

using SharePointConnector;
using RTLicenseContext = SharePointConnector.RuntimeLicenseContext;
using RESTProviderFactory = SharePointConnector.RestProviderFactory;

namespace System.Data.CData.REST {
	/// <summary>
	/// The `LicenseProviderAttribute` is what `LicenseManager.Validate` consults for this type, so
	/// `RESTConnectionExtraValues` supplies the license used on the constructor's `LicenseManager`
	/// paths.
	/// </summary>
	[System.ComponentModel.Designer("System.Data.CData.REST.RESTConnectionDesigner, System.Data.CData.REST.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
	[System.ComponentModel.LicenseProviderAttribute(typeof(RESTConnectionExtraValues))]
	[System.ComponentModel.ToolboxItem("System.Data.CData.REST.RESTConnectionToolboxItem, System.Data.CData.REST.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
	public class RESTConnection : ConnectionBase3, IDbConnection, IDisposable, ICloneable {
		/// <summary>
		/// Runtime license key held by this instance. It can come from the constructor argument,
		/// the `RuntimeLicense` setter, the connection string's `RTK`, or the core connection's
		/// "rtk" property, and `Clone` passes it to the copy.
		/// </summary>
		private string rtk;
		/// <summary>
		/// Holds the `License` returned by `LicenseManager.Validate` when the constructor runs
		/// outside runtime usage mode.
		/// </summary>
		private System.ComponentModel.License lob;
		/// <summary>
		/// Owner token for `LicenseManager.LockContext` and `UnlockContext`. The same object must
		/// be passed to both calls, or the temporary runtime context cannot be unlocked.
		/// </summary>
		private static readonly object licenseManagerLock;

		/// <summary>
		/// Builder cached by the `ConnString` getter; `ValidateLicense` reads `RTK` from it, so it
		/// must have been read at least once before that call.
		/// </summary>
		internal RESTConnectionStringBuilder connString = null;
		/// <summary>
		/// Once true, `ValidateLicense` skips every key check. It is set by a valid OEMKey, by a
		/// successful explicit runtime key, or by a later successful `UseRTKIfPresent`.
		/// </summary>
		private bool rtk_pass = false;

		/// <summary>
		/// Passed by reference to `UseRTKIfPresent`; it starts at -1 until that call writes to it.
		/// </summary>
		private int daysLeft = -1;

		[
			Editor(typeof(AboutRESTConnectionTypeEditor), typeof(UITypeEditor)),
			Description("Information about the component. Click to visit the product web page."),
			DefaultValue("CData ADO.NET Provider for REST 2021 - www.provider.example"),
			ParenthesizePropertyName(true)]
		public new string About{
			get {
				return "CData ADO.NET Provider for REST 2021 [Build 8091]";
			}
			set {
			}
		}
	
		/// <summary>
		/// Runs once before any instance exists. It creates the shared lock token and sets up error
		/// message converters for "en", so errors raised during construction are already formatted.
		/// </summary>
		static RESTConnection(){
			licenseManagerLock = new object();
			ErrorFormatter.InitConverters("en");

		}
		/// <summary>
		/// Chains to the main constructor with an empty string and a null key. The OEMKey scan is
		/// skipped and the `LicenseManager` path decides the license.
		/// </summary>
		public RESTConnection() : this("") {
		}
		~RESTConnection(){
		}
		
		/// <summary>
		/// Reading `settings.ConnectionString` on a null builder throws before the main constructor
		/// runs.
		/// </summary>
		public RESTConnection(RESTConnectionStringBuilder settings) : this(settings.ConnectionString, null) {
		}
		public RESTConnection(RESTConnectionStringBuilder settings, string rtk) : this(settings.ConnectionString, rtk) {
		}
		public RESTConnection(String connectionString) : this(connectionString, null) {
		}
		
		/// <summary>
		/// Stores the raw string, then settles licensing in priority order. A valid OEMKey wins and
		/// returns early; otherwise a non-null `rtk` is applied; otherwise `LicenseManager`
		/// validates the type.
		/// </summary>
		public RESTConnection(String connectionString, String rtk) {
			_connectionString = connectionString;
			try{
				// A cheap case-insensitive substring test avoids parsing strings that cannot
				// contain the key. A match inside a value still triggers a full parse, which then
				// finds no real OEMKey pair.
				if (!StringUtil.IsNullOrWhiteSpace(connectionString) && connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1) {
					ConnectionStringReader reader = new ConnectionStringReader(connectionString);
					ConnectionStringPair pair;
					// Walks the key/value pairs in order, stopping at the first OEMKey name. A
					// later duplicate OEMKey pair is therefore never examined.
					while((pair = reader.Next()) != null)
					{
						if(StringUtil.EqualsIgnoreCase("OEMKey", pair.Key)) {
							string value = pair.Value;
							if(value != null) {
								// A valid key returns at once, so neither the explicit runtime key
								// nor `LicenseManager` is consulted and `rtk` stays unset.
								if(SecurityUtilities.ValidateOEMKey(value)) {
									this.rtk_pass = true;
									return;
								} else if (!StringUtil.IsNullOrWhiteSpace(_coreConnection.GetConnectionProperty("logfile"))) {
									try {
										LogManager.GetSafeLog(_coreConnection.GetConnectionProperty("logfile")).WriteMessageOut(0, "Error validating license: " + System.Environment.StackTrace);
									} catch (System.Exception ex) {
									}
								}
							}
							// Ends the scan after the first OEMKey pair, whether it was valid,
							// invalid or had a null value.
							break;
						}
					}
				}
			} catch(Exception) {}
			// This call is outside any try block, so an exception from `UseRTKIfPresent` escapes
			// the constructor and no instance is produced. `rtk_pass` becomes true only after the
			// call returns normally.
			if(rtk != null) {
				this.rtk = rtk;
				SecurityUtilities.UseRTKIfPresent(12, typeof(RESTConnection), rtk, ref daysLeft);
				rtk_pass = true;
			} else {
				// In runtime mode the current license context is swapped for `RTLicenseContext`
				// for the duration of one `Validate` call. The old context is restored in the
				// finally block even when validation throws.
				if(System.ComponentModel.LicenseManager.CurrentContext.UsageMode == System.ComponentModel.LicenseUsageMode.Runtime) {
					// Locking on the `LicenseManager` type serialises the swap-validate-restore
					// sequence across threads in this process, so two constructors cannot
					// interleave their context changes.
					lock(typeof(System.ComponentModel.LicenseManager)) {
						System.ComponentModel.LicenseContext licenseContext = LicenseManager.CurrentContext;
						try {
							LicenseManager.CurrentContext = new RTLicenseContext();
							LicenseManager.LockContext(licenseManagerLock);
							// Validation failures here are swallowed, so construction still
							// succeeds. `rtk_pass` stays false, which leaves the decision to
							// `ValidateLicense`.
							LicenseManager.Validate(typeof(RESTConnection), this);
						} catch (System.Exception ex) {
						} finally {
							// Unlock runs before the context is restored, because a locked
							// `LicenseManager` context cannot be reassigned.
							LicenseManager.UnlockContext(licenseManagerLock);
							LicenseManager.CurrentContext = licenseContext;
						}
					}
				} else {
					// Outside runtime mode a failed `Validate` throws a `LicenseException` out of
					// the constructor, since no catch surrounds it.
					lob = (License)System.ComponentModel.LicenseManager.Validate(typeof(RESTConnection), this);
				}
			}
		}
		#region Connection
		/// <summary>
		/// Handlers are stored on the base class's `LogEvent`. When the last handler is removed and
		/// a core connection exists, the core's listener is cleared so it stops producing log
		/// callbacks.
		/// </summary>
		public event ConnectionBase3.LogHandler Log {
			add {
				base.LogEvent += value;
			}
			remove {
				base.LogEvent -= value;
				if(base.LogEvent == null && _coreConnection != null) {
					_coreConnection.SetLogListener(null);
				}
			}
		}
		
		/// <summary>
		/// Subscribers accumulate in the untyped `SyncEvent` delegate through `Delegate.Combine`
		/// and `Delegate.Remove`; removing a handler that was never added leaves it unchanged.
		/// </summary>
		public event SyncTransformEventHandler SyncTransformSchema {
			add {
				SyncEvent = Delegate.Combine(SyncEvent, value);
			}
			remove {
				SyncEvent = Delegate.Remove(SyncEvent, value);
			}
		}
		public event SyncTransformEventHandler SyncTransformRow {
			add {
				SyncRowEvent = Delegate.Combine(SyncRowEvent, value);
			}
			remove {
				SyncRowEvent = Delegate.Remove(SyncRowEvent, value);
			}
		}
		
		/// <summary>
		/// The getter returns the held key when it is non-empty. Otherwise it tries once per read
		/// to derive a key from the installed license, and on any failure returns "" rather than
		/// null.
		/// </summary>
		[Browsable(false), Description("Runtime license key (derived automatically from the development license)."), DefaultValue(""), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("REST")]
		public string RuntimeLicense {
			get {
				if (rtk != null && rtk.Length > 0) {
					return rtk;
				}
				try {
					int daysLeft = 0;
					// This local `daysLeft` shadows the field, so the days count from this lookup
					// is discarded.
					rtk = SecurityUtilities.RetrieveAndValidateRTKFromLicense(12, typeof(RESTConnection), ref daysLeft);
				} catch (Exception e) {
				}
				return (rtk == null ? "" : rtk);
			}
			// Null or empty values are ignored. "-" clears the key: it is first stored as "-",
			// then the second check sets `rtk` to null. After that, the next get tries to derive a
			// key again.
			set {
				if (value != null && value.Length > 0) {
					rtk = value;
				}
				if("-".Equals(value)) {
					rtk = null;
				}
			}
		}
		
		/// <summary>
		/// True only when `IsLicensed` returns 0 for the held key. Every other return value,
		/// including a null key's result, maps to false.
		/// </summary>
		public bool CheckRuntimeLicense {
			get {
				int val = SecurityUtilities.IsLicensed(12, rtk);
				if(val == 0) {
					return true;
				} else {
					return false;
				}
			}
		}
		
		/// <summary>
		/// On the first read, asks the connection factory for a builder matched to the raw string
		/// and falls back to parsing it directly. Once cached, each read parses `_connectionString`
		/// again, so text assigned through `ConnectionString` is picked up.
		/// </summary>
		internal override DbConnectionStringBuilder ConnString {
			get {
				if (connString == null) {
					ConnectionStringWithInfo builder = ConnectionFactory.GetFactory().GetSecureConnectionStringBuilder(_connectionString);
					if(builder != null && builder.Builder != null) {
						connString = ((RESTConnectionStringBuilder)builder.Builder);
						return connString;
					}
					connString = new RESTConnectionStringBuilder(_connectionString);
					return connString;
				} else {
					connString = new RESTConnectionStringBuilder(_connectionString);
					return connString;
				}
			}
		}
	
		/// <summary>
		/// The getter returns the builder's normalised rendering, which may differ in order or
		/// spelling from the text that was assigned.
		/// </summary>
		public override string ConnectionString {
			get {
				RESTConnectionStringBuilder builder = (RESTConnectionStringBuilder)ConnString;
				string connString = builder.ConnectionString;
				return connString;
			}
			// `CheckReentry` runs before the store; the new text only affects later builder reads,
			// not an existing core connection.
			set {
				CheckReentry();
				_connectionString = value;
			}
		}
	
		/// <summary>
		/// First access creates the core connection via `Initialize`. `ConnectionTimeout` and
		/// `Database` below go through here, so reading them on a new instance builds the core
		/// without opening it.
		/// </summary>
		internal override ConnectionInfo DataConnection {
			get {
				if (_coreConnection == null) {
					Initialize();
				}
				return _coreConnection;
			}
		}
		
		public override int ConnectionTimeout {
			get {
				return DataConnection.GetConnectionTimeout();
			}
		}
		
		public override string Database {
			get {
				return DataConnection.GetCatalogName();
			}
		}
		
		public override string DataSource {
			get {
				return Provider.Name;
			}
		}
		
		protected override DbProviderFactory DbProviderFactory {
			get {
				return ProviderFactory;
			}
		}
		
		public RESTProviderFactory ProviderFactory {
			get {
				RESTProviderFactory providerFactory = RESTProviderFactory.Instance;
				return providerFactory;
			}
		}
		
		public override string ServerVersion {
			get {
				return "21.0.8091.0";
			}
		}
		
		/// <summary>
		/// A missing or disconnected core reports `Closed` (0); anything else reports `Open` (1).
		/// No other `ConnectionState` values are ever returned.
		/// </summary>
		public override ConnectionState State {
			get {
				int stateVal;
				if (_coreConnection == null || !_coreConnection.IsConnected()) {
					stateVal = 0;
				} else {
					stateVal = 1;
				}
				ConnectionState state = (ConnectionState)stateVal;
				return state;
			}
		}
		
		/// <summary>
		/// `DbConnection.BeginTransaction` routes here, so both the base and typed overloads share
		/// one code path.
		/// </summary>
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
			DbTransaction transaction = BeginTransaction(isolationLevel);
			return transaction;
		}
		
		/// <summary>
		/// Registers the function with the shared `Factory` through a static method, so no
		/// connection instance is needed.
		/// </summary>
		public static void RegisterFunction(global::EvdeFen.Sql.IFunction function) {
			Factory.RegisterFunction(function);
		}
		private RESTTransaction _transaction;
		
		/// <summary>
		/// Opens the connection if needed. If the core reports transaction support, it applies the
		/// isolation level as its integer enum value and starts a transaction; otherwise it returns
		/// a `RESTTransaction` created without an isolation level. Any failure is wrapped by
		/// `ErrorCatalog`.
		/// </summary>
		public RESTTransaction BeginTransaction(System.Data.IsolationLevel isolationLevel){
			try {
				if(State != ConnectionState.Open) {
					Open();
				}
				if (_coreConnection.SupportsOption(global::EvdeFen.Sql.DbOptions.SupportTransaction, false)) {
					_coreConnection.SetIsolationLevel((int)isolationLevel);
					_coreConnection.StartTransaction();
					// Only the latest transaction is tracked. A second call replaces the
					// reference, and `Close` disposes only that one.
					_transaction = new RESTTransaction(this, isolationLevel);
				} else {
					_transaction = new RESTTransaction(this);
				}
			} catch (Exception e) {
				throw ErrorCatalog.WrapException(e);
			}
			return _transaction;
		}
		
		public override void EnlistTransaction(System.Transactions.Transaction transaction) {
			
		}
		
		public override void ChangeDatabase(String databaseName){
			
		}
		
		/// <summary>
		/// Disposes the tracked transaction before closing, so it is settled while the core is
		/// still connected. `StateChange` fires only if `base.Close` actually changed `State`. Any
		/// exception, including one from a `StateChange` handler, is rethrown wrapped.
		/// </summary>
		public override void Close() {
			try {
				if(_transaction != null) {
					_transaction.Dispose();
					_transaction = null;
				}
				ConnectionState oldState = State;
				base.Close();
				if(oldState != State) {
					OnStateChange(new StateChangeEventArgs(oldState, State));
				}
			} catch(Exception ex) {
				throw ErrorCatalog.WrapException(ex);
			}
		}
		
		protected override DbCommand CreateDbCommand() {
			// Commands start with empty text and are bound to this connection; `CreateCommand`
			// below returns the same thing typed as `RESTCommand`.
			DbCommand command = new RESTCommand("", this);
			return command;
		}

		new public RESTCommand CreateCommand() {
			RESTCommand command = new RESTCommand("", this);
			return command;
		}
		
		/// <summary>
		/// Calling `Open` on an open connection does nothing. When the factory has no matching
		/// secure builder, the builder values are copied into `_properties` before `base.Open`
		/// runs. `ArgumentException` and `DbException` propagate unchanged; every other exception
		/// is wrapped.
		/// </summary>
		public override void Open() {
			if(State == ConnectionState.Open){
				
				return;
			}

			try {
				ConnectionStringWithInfo csa = ConnectionFactory.GetFactory().GetSecureConnectionStringBuilder(_connectionString);
				if (csa == null) {
					InitializeProperties();
				}
				ConnectionState oldState = State;
				base.Open();
				if(oldState != State) {
					OnStateChange(new StateChangeEventArgs(oldState, State));
				}
				
			}catch (ArgumentException){
				throw;
			}catch (DbException){
				throw;
			}catch (Exception ex) {
				throw ErrorCatalog.WrapException(ex);
			}
		}
		
		/// <summary>
		/// Fills `_properties` first so the new core receives a complete bag through `SetProps`.
		/// Calling `Initialize` again replaces `_coreConnection` with a new instance.
		/// </summary>
		internal override void Initialize() {
			InitializeProperties();
			_coreConnection = new CoreConnection(Provider.ConnectionString);
			_coreConnection.SetProps(_properties);	
		}

		/// <summary>
		/// Needs `connString` and `_coreConnection` set, since both are dereferenced without null
		/// checks. If nothing has passed yet, a key is gathered from the connection string's `RTK`,
		/// then the core's "rtk" property. An OEMKey from the core is tried next, and finally
		/// `UseRTKIfPresent` decides.
		/// </summary>
		internal void ValidateLicense() {
			if (!rtk_pass) {
				// The connection string's `RTK` only fills an empty held key; a key supplied to
				// the constructor or through `RuntimeLicense` takes precedence.
				if (!string.IsNullOrEmpty(connString.RTK) && string.IsNullOrEmpty(rtk)) {
					rtk = connString.RTK;
				}
				if (string.IsNullOrEmpty(rtk)) {
					rtk = _coreConnection.GetConnectionProperty("rtk");
				}
				string key = _coreConnection.GetConnectionProperty("OEMKey");
				if (!StringUtil.IsNullOrWhiteSpace(key)) {
					if(SecurityUtilities.ValidateOEMKey(key)) {
						this.rtk_pass = true;
						// For keys beginning "DataSync_" (case-sensitive), `maxRows` is replaced
						// by the "TrialVersionRowsLimit" property, with the current `maxRows`
						// passed as the fallback value.
						if (StringUtil.StartsWith(key, "DataSync_", false)) {
							_coreConnection.maxRows = _coreConnection.GetConnectionPropertyInt("TrialVersionRowsLimit", _coreConnection.maxRows);
						}
					} else if (!StringUtil.IsNullOrWhiteSpace(_coreConnection.GetConnectionProperty("logfile"))) {
						try {
							LogManager.GetSafeLog(_coreConnection.GetConnectionProperty("logfile")).WriteMessageOut(0, "Error validating license: " + System.Environment.StackTrace);
						} catch (System.Exception ex) {
						}
					}
				}
				// Runs only when no OEMKey passed. A successful call marks the connection as
				// passed, so later calls return at once.
				if (!rtk_pass) {
					try {
						SecurityUtilities.UseRTKIfPresent(12, typeof(RESTConnection), rtk, ref daysLeft);
						rtk_pass = true;
					} catch(System.Exception ex) {
						if (!StringUtil.IsNullOrWhiteSpace(_coreConnection.GetConnectionProperty("logfile"))) {
							try {
								LogManager.GetSafeLog(_coreConnection.GetConnectionProperty("logfile")).WriteMessageOut(0, "Error validating license: " + ex.Message);
							} catch (System.Exception ex1) {
							}
						}
						// The failure is logged when a log file is configured and then rethrown
						// with its original stack, so callers see the `SecurityUtilities`
						// exception itself.
						throw;
					}
				}
			}
		}
		#endregion

		#region Custom Members
		/// <summary>
		/// Returns the base class's table of the last result unchanged.
		/// </summary>
		public Hashtable GetLastResult() {
			Hashtable resultQueryText = GetLastResultTable();
			return resultQueryText;
		} 
		
		/// <summary>
		/// Public entry point that simply runs the base class's `Test` on this connection.
		/// </summary>
		public void TestConnection() {
			Test();
		}

		/// <summary>
		/// Stores the value under the lower-cased name. Because `InitializeProperties` only fills
		/// missing keys, a value set before `Open` overrides the connection string's value. The
		/// "_modify_" prefix test is case-sensitive and uses the original name. Only those names
		/// reach a live core, with null sent as "".
		/// </summary>
		public void SetConnectionProperty(string name, object value) {
			_properties.SetProperty(StringUtil.ToLower(name), value);
			if(_coreConnection != null && name.StartsWith("_modify_")) {
				// For example, "_modify_Foo" with value 5 is stored as "_modify_foo" and pushed to
				// the core as "5".
				_coreConnection.SetConnectionProperty(StringUtil.ToLower(name), value + "");
			}
		}

		/// <summary>
		/// With no argument, the metadata collections list is returned, naming the collections the
		/// other overloads accept.
		/// </summary>
		public override DataTable GetSchema() {
			DataTable schema = GetSchema(SchemaNames.MetaDataCollections);
			return schema;
		}

		public override DataTable GetSchema(string collection) {
			DataTable resultQueryText = GetSchema(collection, (string[])null);
			return resultQueryText;
		}
		
		/// <summary>
		/// Schema errors that are already `DbException`s pass through unchanged; anything else is
		/// wrapped so callers see provider errors consistently.
		/// </summary>
		public override DataTable GetSchema(string collection, string[] restrictions) {
			try
            {
				return GetSchemaTable(collection, restrictions);
			} 
			catch (System.Data.Common.DbException)
            {
				throw;
			} 
			catch (Exception ex) {
				throw ErrorCatalog.WrapException(ex);
			}
		}

		/// <summary>
		/// Parses the text into a `CmdProcessor` and returns whatever string the base class's
		/// `ExecuteConfig` produces for it.
		/// </summary>
		public string Config(string config) {
			CmdProcessor proc = new CmdProcessor(config);
			string resultQueryText = ExecuteConfig(proc);
			return resultQueryText;
		}

		/// <summary>
		/// Pools are keyed by the raw `_connectionString`, not the normalised `ConnectionString`. A
		/// null connection is ignored.
		/// </summary>
		public static void ClearPool(RESTConnection connection) {
			if(connection != null) {
				ConnectionFactory.GetFactory().ClearPool(connection._connectionString);
			}
		}
	
		/// <summary>
		/// Clears every pool held by the shared factory, affecting all connections in the process.
		/// </summary>
		public static void ClearAllPools() {
			 ConnectionFactory.GetFactory().ClearAll();
		}

		/// <summary>
		/// The copy is built from the normalised string and the held key. A non-null key sends the
		/// copy down the explicit-key path; a null key sends it through `LicenseManager`.
		/// </summary>
		public object Clone() {
			object clone = new RESTConnection(ConnectionString, rtk);
			return clone;
		}
		/// <summary>
		/// `_coreConnection` is dereferenced directly, so the connection must already be
		/// initialized. Passing null removes the dynamic schema; otherwise the definition is
		/// wrapped in a `RESTDynamicSchema`.
		/// </summary>
		public void SetSchemaDefinition(ISchemaDefinition schemaDefinition) {
			if (schemaDefinition == null) 
			{
				_coreConnection.SetDynamicSchema(null);
			}
			else
			{
				_coreConnection.SetDynamicSchema(new RESTDynamicSchema(schemaDefinition));
			}
		}
		public System.Collections.Generic.List<global::EvdeFen.Sql.SQLWarning> GetWarnings() {
			System.Collections.Generic.List<global::EvdeFen.Sql.SQLWarning> warnings = null;
			return warnings;
		}
		public void ClearWarnings() {
		}

		/// <summary>
		/// Sets a process-wide store through a static method, so it affects every connection, not
		/// just one instance. A null factory is rejected before anything changes.
		/// </summary>
		public static void SetTokenStoreFactory(object factory) {
			if (factory == null) {
				throw new System.ArgumentNullException("Cannot assign null token store factory on connection");
			}
			ConnectionInfo.SetStore(new DataAccessProvider(factory));
		}
		
		/// <summary>
		/// Copies each builder property into `_properties` as a string under a lower-case key,
		/// skipping keys already present. For example, after `SetConnectionProperty("Timeout",
		/// 30)`, the builder's `Timeout` is never copied.
		/// </summary>
		private void InitializeProperties() {
			RESTConnectionStringBuilder builder = (RESTConnectionStringBuilder)ConnString;
			if(!_properties.ContainsKey("accesskey"))
				_properties.SetProperty("accesskey", builder.AccessKey.ToString());
			if(!_properties.ContainsKey("apikey"))
				_properties.SetProperty("apikey", builder.ApiKey.ToString());
			if(!_properties.ContainsKey("authkey"))
				_properties.SetProperty("authkey", builder.AuthKey.ToString());
			if(!_properties.ContainsKey("authscheme"))
				_properties.SetProperty("authscheme", builder.AuthScheme.ToString());
			if(!_properties.ContainsKey("authtoken"))
				_properties.SetProperty("authtoken", builder.AuthToken.ToString());
			if(!_properties.ContainsKey("autocache"))
				_properties.SetProperty("autocache", builder.AutoCache.ToString());
			if(!_properties.ContainsKey("awsaccesskey"))
				_properties.SetProperty("awsaccesskey", builder.AWSAccessKey.ToString());
			if(!_properties.ContainsKey("awsprincipalarn"))
				_properties.SetProperty("awsprincipalarn", builder.AWSPrincipalArn.ToString());
			if(!_properties.ContainsKey("awsregion"))
				_properties.SetProperty("awsregion", builder.AWSRegion.ToString());
			if(!_properties.ContainsKey("awsrolearn"))
				_properties.SetProperty("awsrolearn", builder.AWSRoleARN.ToString());
			if(!_properties.ContainsKey("awssecretkey"))
				_properties.SetProperty("awssecretkey", builder.AWSSecretKey.ToString());
			if(!_properties.ContainsKey("awssessiontoken"))
				_properties.SetProperty("awssessiontoken", builder.AWSSessionToken.ToString());
			if(!_properties.ContainsKey("azureaccesskey"))
				_properties.SetProperty("azureaccesskey", builder.AzureAccessKey.ToString());
			if(!_properties.ContainsKey("azureenvironment"))
				_properties.SetProperty("azureenvironment", builder.AzureEnvironment.ToString());
			if(!_properties.ContainsKey("azuresharedaccesssignature"))
				_properties.SetProperty("azuresharedaccesssignature", builder.AzureSharedAccessSignature.ToString());
			if(!_properties.ContainsKey("azurestorageaccount"))
				_properties.SetProperty("azurestorageaccount", builder.AzureStorageAccount.ToString());
			if(!_properties.ContainsKey("azuretenant"))
				_properties.SetProperty("azuretenant", builder.AzureTenant.ToString());
			if(!_properties.ContainsKey("backwardscompatibilitymode"))
				_properties.SetProperty("backwardscompatibilitymode", builder.BackwardsCompatibilityMode.ToString());
			if(!_properties.ContainsKey("browsableschemas"))
				_properties.SetProperty("browsableschemas", builder.BrowsableSchemas.ToString());
			if(!_properties.ContainsKey("cacheconnection"))
				_properties.SetProperty("cacheconnection", builder.CacheConnection.ToString());
			if(!_properties.ContainsKey("cachelocation"))
				_properties.SetProperty("cachelocation", builder.CacheLocation.ToString());
			if(!_properties.ContainsKey("cachemetadata"))
				_properties.SetProperty("cachemetadata", builder.CacheMetadata.ToString());
			if(!_properties.ContainsKey("cacheprovider"))
				_properties.SetProperty("cacheprovider", builder.CacheProvider.ToString());
			if(!_properties.ContainsKey("cachetolerance"))
				_properties.SetProperty("cachetolerance", builder.CacheTolerance.ToString());
			if(!_properties.ContainsKey("callbackurl"))
				_properties.SetProperty("callbackurl", builder.CallbackURL.ToString());
			if(!_properties.ContainsKey("charset"))
				_properties.SetProperty("charset", builder.Charset.ToString());
			if(!_properties.ContainsKey("clientculture"))
				_properties.SetProperty("clientculture", builder.ClientCulture.ToString());
			if(!_properties.ContainsKey("connectionlifetime"))
				_properties.SetProperty("connectionlifetime", builder.ConnectionLifeTime.ToString());
			if(!_properties.ContainsKey("culture"))
				_properties.SetProperty("culture", builder.Culture.ToString());
			if(!_properties.ContainsKey("customheaders"))
				_properties.SetProperty("customheaders", builder.CustomHeaders.ToString());
			if(!_properties.ContainsKey("customurlparams"))
				_properties.SetProperty("customurlparams", builder.CustomUrlParams.ToString());
			if(!_properties.ContainsKey("datamodel"))
				_properties.SetProperty("datamodel", builder.DataModel.ToString());
			if(!_properties.ContainsKey("datasource"))
				_properties.SetProperty("datasource", builder.DataSource.ToString());
			if(!_properties.ContainsKey("directoryretrievaldepth"))
				_properties.SetProperty("directoryretrievaldepth", builder.DirectoryRetrievalDepth.ToString());
			if(!_properties.ContainsKey("excludefiles"))
				_properties.SetProperty("excludefiles", builder.ExcludeFiles.ToString());
			if(!_properties.ContainsKey("firewallpassword"))
				_properties.SetProperty("firewallpassword", builder.FirewallPassword.ToString());
			if(!_properties.ContainsKey("firewallport"))
				_properties.SetProperty("firewallport", builder.FirewallPort.ToString());
			if(!_properties.ContainsKey("firewallserver"))
				_properties.SetProperty("firewallserver", builder.FirewallServer.ToString());
			if(!_properties.ContainsKey("firewalltype"))
				_properties.SetProperty("firewalltype", builder.FirewallType.ToString());
			if(!_properties.ContainsKey("firewalluser"))
				_properties.SetProperty("firewalluser", builder.FirewallUser.ToString());
			if(!_properties.ContainsKey("flattenarrays"))
				_properties.SetProperty("flattenarrays", builder.FlattenArrays.ToString());
			if(!_properties.ContainsKey("flattenobjects"))
				_properties.SetProperty("flattenobjects", builder.FlattenObjects.ToString());
			if(!_properties.ContainsKey("format"))
				_properties.SetProperty("format", builder.Format.ToString());
			if(!_properties.ContainsKey("generateschemafiles"))
				_properties.SetProperty("generateschemafiles", builder.GenerateSchemaFiles.ToString());
			if(!_properties.ContainsKey("includedropboxteamresources"))
				_properties.SetProperty("includedropboxteamresources", builder.IncludeDropboxTeamResources.ToString());
			if(!_properties.ContainsKey("includefiles"))
				_properties.SetProperty("includefiles", builder.IncludeFiles.ToString());
			if(!_properties.ContainsKey("initiateoauth"))
				_properties.SetProperty("initiateoauth", builder.InitiateOAuth.ToString());
			if(!_properties.ContainsKey("jsonformat"))
				_properties.SetProperty("jsonformat", builder.JSONFormat.ToString());
			if(!_properties.ContainsKey("kerberoskdc"))
				_properties.SetProperty("kerberoskdc", builder.KerberosKDC.ToString());
			if(!_properties.ContainsKey("kerberoskeytabfile"))
				_properties.SetProperty("kerberoskeytabfile", builder.KerberosKeytabFile.ToString());
			if(!_properties.ContainsKey("kerberosrealm"))
				_properties.SetProperty("kerberosrealm", builder.KerberosRealm.ToString());
			if(!_properties.ContainsKey("kerberosservicekdc"))
				_properties.SetProperty("kerberosservicekdc", builder.KerberosServiceKDC.ToString());
			if(!_properties.ContainsKey("kerberosservicerealm"))
				_properties.SetProperty("kerberosservicerealm", builder.KerberosServiceRealm.ToString());
			if(!_properties.ContainsKey("kerberosspn"))
				_properties.SetProperty("kerberosspn", builder.KerberosSPN.ToString());
			if(!_properties.ContainsKey("kerberosticketcache"))
				_properties.SetProperty("kerberosticketcache", builder.KerberosTicketCache.ToString());
			if(!_properties.ContainsKey("location"))
				_properties.SetProperty("location", builder.Location.ToString());
			// The "logfile" value set here is what the license code reads to decide whether to
			// write its error messages.
			if(!_properties.ContainsKey("logfile"))
				_properties.SetProperty("logfile", builder.Logfile.ToString());
			if(!_properties.ContainsKey("logmodules"))
				_properties.SetProperty("logmodules", builder.LogModules.ToString());
			if(!_properties.ContainsKey("maxlogfilecount"))
				_properties.SetProperty("maxlogfilecount", builder.MaxLogFileCount.ToString());
			if(!_properties.ContainsKey("maxlogfilesize"))
				_properties.SetProperty("maxlogfilesize", builder.MaxLogFileSize.ToString());
			if(!_properties.ContainsKey("maxrows"))
				_properties.SetProperty("maxrows", builder.MaxRows.ToString());
			if(!_properties.ContainsKey("metadatadiscoveryuri"))
				_properties.SetProperty("metadatadiscoveryuri", builder.MetadataDiscoveryURI.ToString());
			if(!_properties.ContainsKey("mfaserialnumber"))
				_properties.SetProperty("mfaserialnumber", builder.MFASerialNumber.ToString());
			if(!_properties.ContainsKey("mfatoken"))
				_properties.SetProperty("mfatoken", builder.MFAToken.ToString());
			if(!_properties.ContainsKey("oauthaccesstoken"))
				_properties.SetProperty("oauthaccesstoken", builder.OAuthAccessToken.ToString());
			if(!_properties.ContainsKey("oauthaccesstokensecret"))
				_properties.SetProperty("oauthaccesstokensecret", builder.OAuthAccessTokenSecret.ToString());
			if(!_properties.ContainsKey("oauthaccesstokenurl"))
				_properties.SetProperty("oauthaccesstokenurl", builder.OAuthAccessTokenURL.ToString());
			if(!_properties.ContainsKey("oauthauthorizationurl"))
				_properties.SetProperty("oauthauthorizationurl", builder.OAuthAuthorizationURL.ToString());
			if(!_properties.ContainsKey("oauthclientid"))
				_properties.SetProperty("oauthclientid", builder.OAuthClientId.ToString());
			if(!_properties.ContainsKey("oauthclientsecret"))
				_properties.SetProperty("oauthclientsecret", builder.OAuthClientSecret.ToString());
			if(!_properties.ContainsKey("oauthexpiresin"))
				_properties.SetProperty("oauthexpiresin", builder.OAuthExpiresIn.ToString());
			if(!_properties.ContainsKey("oauthgranttype"))
				_properties.SetProperty("oauthgranttype", builder.OAuthGrantType.ToString());
			if(!_properties.ContainsKey("oauthincludecallbackurl"))
				_properties.SetProperty("oauthincludecallbackurl", builder.OAuthIncludeCallbackURL.ToString());
			if(!_properties.ContainsKey("oauthjwtcert"))
				_properties.SetProperty("oauthjwtcert", builder.OAuthJWTCert.ToString());
			if(!_properties.ContainsKey("oauthjwtcertpassword"))
				_properties.SetProperty("oauthjwtcertpassword", builder.OAuthJWTCertPassword.ToString());
			if(!_properties.ContainsKey("oauthjwtcertsubject"))
				_properties.SetProperty("oauthjwtcertsubject", builder.OAuthJWTCertSubject.ToString());
			if(!_properties.ContainsKey("oauthjwtcerttype"))
				_properties.SetProperty("oauthjwtcerttype", builder.OAuthJWTCertType.ToString());
			if(!_properties.ContainsKey("oauthjwtissuer"))
				_properties.SetProperty("oauthjwtissuer", builder.OAuthJWTIssuer.ToString());
			if(!_properties.ContainsKey("oauthjwtsubject"))
				_properties.SetProperty("oauthjwtsubject", builder.OAuthJWTSubject.ToString());
			if(!_properties.ContainsKey("oauthparams"))
				_properties.SetProperty("oauthparams", builder.OAuthParams.ToString());
			if(!_properties.ContainsKey("oauthpasswordgrantmode"))
				_properties.SetProperty("oauthpasswordgrantmode", builder.OAuthPasswordGrantMode.ToString());
			if(!_properties.ContainsKey("oauthrefreshtoken"))
				_properties.SetProperty("oauthrefreshtoken", builder.OAuthRefreshToken.ToString());
			if(!_properties.ContainsKey("oauthrefreshtokenurl"))
				_properties.SetProperty("oauthrefreshtokenurl", builder.OAuthRefreshTokenURL.ToString());
			if(!_properties.ContainsKey("oauthrequesttokenurl"))
				_properties.SetProperty("oauthrequesttokenurl", builder.OAuthRequestTokenURL.ToString());
			if(!_properties.ContainsKey("oauthsettingslocation"))
				_properties.SetProperty("oauthsettingslocation", builder.OAuthSettingsLocation.ToString());
			if(!_properties.ContainsKey("oauthtokentimestamp"))
				_properties.SetProperty("oauthtokentimestamp", builder.OAuthTokenTimestamp.ToString());
			if(!_properties.ContainsKey("oauthverifier"))
				_properties.SetProperty("oauthverifier", builder.OAuthVerifier.ToString());
			if(!_properties.ContainsKey("oauthversion"))
				_properties.SetProperty("oauthversion", builder.OAuthVersion.ToString());
			if(!_properties.ContainsKey("offline"))
				_properties.SetProperty("offline", builder.Offline.ToString());
			if(!_properties.ContainsKey("oraclenamespace"))
				_properties.SetProperty("oraclenamespace", builder.OracleNamespace.ToString());
			if(!_properties.ContainsKey("other"))
				_properties.SetProperty("other", builder.Other.ToString());
			if(!_properties.ContainsKey("pagesize"))
				_properties.SetProperty("pagesize", builder.Pagesize.ToString());
			if(!_properties.ContainsKey("password"))
				_properties.SetProperty("password", builder.Password.ToString());
			if(!_properties.ContainsKey("poolidletimeout"))
				_properties.SetProperty("poolidletimeout", builder.PoolIdleTimeout.ToString());
			if(!_properties.ContainsKey("poolmaxsize"))
				_properties.SetProperty("poolmaxsize", builder.PoolMaxSize.ToString());
			if(!_properties.ContainsKey("poolminsize"))
				_properties.SetProperty("poolminsize", builder.PoolMinSize.ToString());
			if(!_properties.ContainsKey("poolwaittime"))
				_properties.SetProperty("poolwaittime", builder.PoolWaitTime.ToString());
			if(!_properties.ContainsKey("projectid"))
				_properties.SetProperty("projectid", builder.ProjectId.ToString());
			if(!_properties.ContainsKey("proxyauthscheme"))
				_properties.SetProperty("proxyauthscheme", builder.ProxyAuthScheme.ToString());
			if(!_properties.ContainsKey("proxyautodetect"))
				_properties.SetProperty("proxyautodetect", builder.ProxyAutoDetect.ToString());
			if(!_properties.ContainsKey("proxyexceptions"))
				_properties.SetProperty("proxyexceptions", builder.ProxyExceptions.ToString());
			if(!_properties.ContainsKey("proxypassword"))
				_properties.SetProperty("proxypassword", builder.ProxyPassword.ToString());
			if(!_properties.ContainsKey("proxyport"))
				_properties.SetProperty("proxyport", builder.ProxyPort.ToString());
			if(!_properties.ContainsKey("proxyserver"))
				_properties.SetProperty("proxyserver", builder.ProxyServer.ToString());
			if(!_properties.ContainsKey("proxyssltype"))
				_properties.SetProperty("proxyssltype", builder.ProxySSLType.ToString());
			if(!_properties.ContainsKey("proxyuser"))
				_properties.SetProperty("proxyuser", builder.ProxyUser.ToString());
			if(!_properties.ContainsKey("pseudocolumns"))
				_properties.SetProperty("pseudocolumns", builder.PseudoColumns.ToString());
			if(!_properties.ContainsKey("qualifycolumns"))
				_properties.SetProperty("qualifycolumns", builder.QualifyColumns.ToString());
			if(!_properties.ContainsKey("readonly"))
				_properties.SetProperty("readonly", builder.Readonly.ToString());
			if(!_properties.ContainsKey("rowscandepth"))
				_properties.SetProperty("rowscandepth", builder.RowScanDepth.ToString());
			// The "rtk" entry copied here is the core property that `ValidateLicense` falls back
			// to when no key is held.
			if(!_properties.ContainsKey("rtk"))
				_properties.SetProperty("rtk", builder.RTK.ToString());
			if(!_properties.ContainsKey("secretkey"))
				_properties.SetProperty("secretkey", builder.SecretKey.ToString());
			if(!_properties.ContainsKey("sharepointedition"))
				_properties.SetProperty("sharepointedition", builder.SharePointEdition.ToString());
			if(!_properties.ContainsKey("simpleuploadlimit"))
				_properties.SetProperty("simpleuploadlimit", builder.SimpleUploadLimit.ToString());
			if(!_properties.ContainsKey("sshauthmode"))
				_properties.SetProperty("sshauthmode", builder.SSHAuthMode.ToString());
			if(!_properties.ContainsKey("sshclientcert"))
				_properties.SetProperty("sshclientcert", builder.SSHClientCert.ToString());
			if(!_properties.ContainsKey("sshclientcertpassword"))
				_properties.SetProperty("sshclientcertpassword", builder.SSHClientCertPassword.ToString());
			if(!_properties.ContainsKey("sshclientcerttype"))
				_properties.SetProperty("sshclientcerttype", builder.SSHClientCertType.ToString());
			if(!_properties.ContainsKey("sslclientcert"))
				_properties.SetProperty("sslclientcert", builder.SSLClientCert.ToString());
			if(!_properties.ContainsKey("sslclientcertpassword"))
				_properties.SetProperty("sslclientcertpassword", builder.SSLClientCertPassword.ToString());
			if(!_properties.ContainsKey("sslclientcertsubject"))
				_properties.SetProperty("sslclientcertsubject", builder.SSLClientCertSubject.ToString());
			if(!_properties.ContainsKey("sslclientcerttype"))
				_properties.SetProperty("sslclientcerttype", builder.SSLClientCertType.ToString());
			if(!_properties.ContainsKey("sslmode"))
				_properties.SetProperty("sslmode", builder.SSLMode.ToString());
			if(!_properties.ContainsKey("sslservercert"))
				_properties.SetProperty("sslservercert", builder.SSLServerCert.ToString());
			if(!_properties.ContainsKey("ssologinurl"))
				_properties.SetProperty("ssologinurl", builder.SSOLoginURL.ToString());
			if(!_properties.ContainsKey("ssoproperties"))
				_properties.SetProperty("ssoproperties", builder.SSOProperties.ToString());
			if(!_properties.ContainsKey("storagebaseurl"))
				_properties.SetProperty("storagebaseurl", builder.StorageBaseURL.ToString());
			if(!_properties.ContainsKey("supportenhancedsql"))
				_properties.SetProperty("supportenhancedsql", builder.SupportEnhancedSQL.ToString());
			if(!_properties.ContainsKey("tables"))
				_properties.SetProperty("tables", builder.Tables.ToString());
			if(!_properties.ContainsKey("timeout"))
				_properties.SetProperty("timeout", builder.Timeout.ToString());
			if(!_properties.ContainsKey("typedetectionscheme"))
				_properties.SetProperty("typedetectionscheme", builder.TypeDetectionScheme.ToString());
			if(!_properties.ContainsKey("uri"))
				_properties.SetProperty("uri", builder.URI.ToString());
			if(!_properties.ContainsKey("uriseparator"))
				_properties.SetProperty("uriseparator", builder.URISeparator.ToString());
			if(!_properties.ContainsKey("useconnectionpooling"))
				_properties.SetProperty("useconnectionpooling", builder.UseConnectionPooling.ToString());
			if(!_properties.ContainsKey("user"))
				_properties.SetProperty("user", builder.User.ToString());
			if(!_properties.ContainsKey("usevirtualhosting"))
				_properties.SetProperty("usevirtualhosting", builder.UseVirtualHosting.ToString());
			if(!_properties.ContainsKey("verbosity"))
				_properties.SetProperty("verbosity", builder.Verbosity.ToString());
			if(!_properties.ContainsKey("views"))
				_properties.SetProperty("views", builder.Views.ToString());
			if(!_properties.ContainsKey("xmlformat"))
				_properties.SetProperty("xmlformat", builder.XMLFormat.ToString());
			if(!_properties.ContainsKey("xpath"))
				_properties.SetProperty("xpath", builder.XPath.ToString());
			// Runs after every fixed key and writes unconditionally. Undocumented properties
			// therefore overwrite values set earlier, including ones from `SetConnectionProperty`
			// with the same lower-cased name.
			foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in builder.UndocumentedProperties) {
				_properties.SetProperty(StringUtil.ToLower(kvp.Key), kvp.Value);
			}
		}
		#endregion
	}
}
