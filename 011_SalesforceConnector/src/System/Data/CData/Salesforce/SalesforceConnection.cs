namespace System.Data.CData.Salesforce
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.Diagnostics;
	using System.Drawing.Design;
	using System.IO;
	using System.Threading;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Linq;
	using Microsoft.VisualBasic;

	using SalesforceConnector;
	using global::EvdeFen.Sql;

	/// <summary>
	/// The license provider named here is what LicenseManager.Validate consults for this type, both
	/// at design time and at run time.
	/// </summary>
	[LicenseProvider(typeof(SalesforceConnectionExtraValues))]
	[ToolboxItem("System.Data.CData.Salesforce.SalesforceConnectionToolboxItem, System.Data.CData.Salesforce.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
	[Designer("System.Data.CData.Salesforce.SalesforceConnectionDesigner, System.Data.CData.Salesforce.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
	public class SalesforceConnection : ProviderConnectionBase, IDbConnection, IDisposable, ICloneable
	{
		/// <summary>
		/// The licence key runtime.
		/// </summary>
		private string rtk;

		/// <summary>
		/// The _transaction.
		/// </summary>
		private SalesforceTransaction _transaction;

		/// <summary>
		/// The lob.
		/// </summary>
		private License lob;

		/// <summary>
		/// The license manager lock.
		/// </summary>
		private static readonly object licenseManagerLock;

		/// <summary>
		/// The parsed connection string.
		/// </summary>
		internal SalesforceConnectionStringBuilder connString = null;

		/// <summary>
		/// Whether the license check has passed.
		/// </summary>
		private bool rtk_pass = false;

		/// <summary>
		/// The days left on the license.
		/// </summary>
		private int daysLeft = -1;

		/// <summary>
		/// "About" provides information about the provider.  .
		/// </summary>
		/// <value>A descriptive string.</value>
		/// <remarks>The descriptive string is prefixed with "CData ADO.NET Provider for ". Each provider has a unique About string.</remarks>
		[EditorAttribute(typeof(AboutSalesforceConnectionTypeEditor), typeof(UITypeEditor))]
		[Description("Information about the component. Click to visit the product web page.")]
		[DefaultValue("CData ADO.NET Provider for Salesforce 2021 - www.provider.example")]
		[ParenthesizePropertyName(true)]
		public string About
		{
			get
			{ return "CData ADO.NET Provider for Salesforce 2021 [Build 8091]"; }
			// The setter ignores values so that designers can serialize the property without
			// changing the fixed text.
			set { }
		}

		/// <summary>
		/// Initializes the <see cref="SalesforceConnection" /> class. 
		/// </summary>
		static SalesforceConnection()
		{
			licenseManagerLock = new object();
			// Resource setup runs once per AppDomain before any instance exists, so the English
			// message resources are ready before the first construction error can occur.
			ResourceSetup.Initialize("en");
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SalesforceConnection" /> class. 
		/// </summary>
		public SalesforceConnection()
			: this("")
		{
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="SalesforceConnection"/> class.
		/// </summary>
		~SalesforceConnection()
		{
		}

		/// <summary>
		/// Initiates a new instance of the <see cref="SalesforceConnection"/> class.
		/// </summary>
		/// <param name="settings">Settings for the Connection</param>
		public SalesforceConnection(SalesforceConnectionStringBuilder settings)
			: this(settings.ConnectionString, null)
		{
			
		}
		
		/// <summary>
		/// Initiates a new instance of the <see cref="SalesforceConnection"/> class.
		/// </summary>
		/// <param name="settings">Settings for the Connection</param>
		/// <param name="rtk">Runtime Key</param>
		public SalesforceConnection(SalesforceConnectionStringBuilder settings, string rtk)
			: this(settings.ConnectionString, rtk)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SalesforceConnection" /> class. 
		/// </summary>
		/// <param name="connectionString">The connection string.</param>
		public SalesforceConnection(string connectionString)
			: this(connectionString, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SalesforceConnection" /> class. 
		/// </summary>
		/// <param name="connectionString">The connection string.</param>
		/// <param name="rtk">The runtime license for the current user.</param>
		public SalesforceConnection(string connectionString, string rtk)
		{
		    this.connectionString = connectionString;
			try
			{
				// The non-short-circuit & evaluates both sides, so the IndexOf call runs even on
				// an empty string; a null connection string makes it throw, and the surrounding
				// catch swallows that, leaving the license checks below to run.
				if ( !StringUtil.IsEmpty(connectionString) & connectionString.IndexOf("OEMKey", StringComparison.CurrentCultureIgnoreCase) > -1 )
				{
					var settingsParser = new ConnectionStringParser(connectionString);
					ConnectionStringPair kvp;
					while ((kvp = settingsParser.Next()) != null)
					{
						if ( StringUtil.ifStringsMatchIC("OEMKey", kvp.Key) )
						{
					            string oemkey = kvp.Value;
						        if( oemkey != null ) {
						            if( LicenseValidator.ValidateOemKey(oemkey) ) {
						                rtk_pass = true;
						                // A valid OEM key returns from the constructor at once, so
						                // rtk, daysLeft and lob stay unset and no license-manager
						                // check runs for this instance.
						                return;
						            }
						            // At construction time the data connection has not been
						            // created yet, so this lookup can throw; the outer catch
						            // absorbs that and falls through to the runtime-key checks.
						            if (!StringUtil.IsEmpty(_dataConnection.GetConnectionProperty("logfile"))) {
						                try {
						                    // Log a single warning about the failed validation.
						                    Logger.getInstance(_dataConnection.GetConnectionProperty("logfile")).Log(0, "Error validating license: " + Environment.StackTrace);
						                } catch (Exception) {}
						            }
						        }
						        // Only the first OEMKey entry in the string is considered; later
						        // duplicates are never read.
						        break;
							}
					}
				}
			}
			catch (Exception)
			{
			}
			if (rtk != null)
			{
				this.rtk = rtk;
				// An explicit runtime key is checked here, and an invalid one throws out of the
				// constructor. rtk_pass is set only if GetLicense returns normally.
				LicenseValidator.GetLicense(14, typeof(SalesforceConnection), rtk, ref daysLeft);
				rtk_pass = true;
			}
			else
			{
				// At runtime, validate under a temporary license context;
				// failures are handled upon open.
				if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Runtime)
				{
					// Monitor.Enter with a ref flag makes sure the finally block releases the lock
					// only if it was actually taken.
					var lockTaken = false;
					try
					{
						// Locking on the LicenseManager type serializes this block with any other
						// code in the process that swaps the global license context the same way.
						Monitor.Enter(typeof(LicenseManager), ref lockTaken);
						var currentContext = LicenseManager.CurrentContext;

	                    try
	                    {
	                        // Swapping in a fresh RuntimeLicenseContext and locking it makes
	                        // Validate run against a known context. The caller's context is
	                        // restored in the finally block, whatever the outcome.
	                        LicenseManager.CurrentContext = new RuntimeLicenseContext();
	                        LicenseManager.LockContext(licenseManagerLock);

	                        // Failures are swallowed on purpose. rtk_pass stays false, so
	                        // ValidateRuntimeLicense repeats the check when the connection is
	                        // used.
	                        LicenseManager.Validate(typeof(SalesforceConnection), this);
	                    } 
						catch (Exception)
	                    {   // Do nothing here; this will be handled upon open
	                    }
	                    finally
	                    {
	                        // Unlock before restoring the context; the locked context cannot be
	                        // replaced while the lock is held.
	                        LicenseManager.UnlockContext(licenseManagerLock);
	                        LicenseManager.CurrentContext = currentContext;
					}
					}
					finally
					{
					    if (lockTaken) {
						Monitor.Exit(typeof(LicenseManager));
				}
			}
				}
				else
				{
	            // Verifies the licenses for the Component instance in design mode.
					this.lob = LicenseManager.Validate(typeof(SalesforceConnection), this);
				}
			}
		}

		/// <summary>
		/// Occurs when interesting events happen in ADO.NET.
		/// </summary>
		public event LogEventHandler Log
		{
			add { _log += value; }
			remove
			{
				_log -= value;
				// The native log callback is detached only once the last handler is gone and a
				// data connection exists; with no connection there is nothing to detach.
				if (_log == null & _dataConnection != null)
				    this._dataConnection.SetLog((ConnectionCallback)null);
			}
		}

		/// <summary>
		/// The event handler for the SyncTransformSchema event.
		/// </summary>
		public event SyncTransformEventHandler SyncTransformSchema
		{
			add { _syncTransformSchema = (SyncTransformEventHandler)Delegate.Combine(_syncTransformSchema, value); }
			remove { _syncTransformSchema = (SyncTransformEventHandler)Delegate.Remove(_syncTransformSchema, value); }
		}

		/// <summary>
		/// The event handler for the SyncTransformRow event.
		/// </summary>
		public event SyncTransformEventHandler SyncTransformRow
		{
			add { _syncTransformRow = (SyncTransformEventHandler)Delegate.Combine(_syncTransformRow, value); }
			remove { _syncTransformRow = (SyncTransformEventHandler)Delegate.Remove(_syncTransformRow, value); }
		}

		/// <summary>
		/// Runtime license queried from development builds.
		/// </summary>
		/// <value>A "Base64" encoded string</value>
		/// <remarks>The RuntimeLicense property is queried automatically when distributing your application using development licensed builds.</remarks>
		[Category("Salesforce")]
		[Browsable(false)]
		[Description("Runtime license key (derived automatically from the development license).")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DefaultValue("")]
		public string RuntimeLicense
		{
			get
			{
				// A key that was set, or fetched before, is returned without another lookup, so
				// the first successful fetch is cached for the life of the instance.
				if (!string.IsNullOrEmpty(rtk))
					return rtk;
				try
				{
					int daysLeft = 0;
					// A failed lookup is swallowed, so the getter never throws; callers get an
					// empty string instead of null.
					rtk = LicenseValidator.GetLicenseKey(14, typeof(SalesforceConnection), ref daysLeft);
				}
				catch(Exception)
				{

				}
				return rtk == null ? "" :  rtk;
			}
			set
			{
				// Null or empty values are ignored, so the setter cannot clear the key that way;
				// the literal "-" is the only value that resets it to null.
				if (!string.IsNullOrEmpty(value))
					rtk = value;
				if ("-".Equals(value))
					rtk = null;
			}
		}

		/// <summary>
		/// Return true if the product is licensed properly
		/// </summary>
		/// <value>True if the product is licensed properly, false otherwise</value>
		public bool CheckRuntimeLicense
		{
			get
			{
			    // Only a result of 0 counts as licensed; any other code gives false.
			    int e = LicenseValidator.Validate(14, rtk);
			    if (e == 0) {
			        return true;
			    }
			    return false;
			}
		}

		/// <summary>
		/// Gets the parsed connection string, taken from the pool entry when one exists.
		/// </summary>
		internal override DbConnectionStringBuilder ConnString
		{
			get
			{
				// The pool entry is looked up only while connString is unset. Once it is set,
				// every read builds a new builder from connectionString, so a builder taken from
				// the pool is returned only on the first read.
				if (connString == null)
				{
					ConnectionPoolManager f = ConnectionPoolManager.Create();
					ConnectionInfo e = f.GetEntry(this.connectionString);
					
					if (e != null && e.ConStr != null)
					{
						this.connString = (SalesforceConnectionStringBuilder)e.ConStr;
						return connString;
					}
					return connString = new SalesforceConnectionStringBuilder(this.connectionString);
				}
				// A fresh builder on each call means edits made to a previously returned builder
				// are not kept.
				return connString = new SalesforceConnectionStringBuilder(this.connectionString);
			}
		}

		/// <summary>
		/// The connection string that includes the source database name, and other parameters needed to establish the initial connection.
		/// The default value is an empty string.
		/// </summary>
		public override string ConnectionString
		{
			get 
			{ 
				// The getter returns the string as rebuilt by the builder, which need not match
				// the text that was assigned.
				SalesforceConnectionStringBuilder settings = (SalesforceConnectionStringBuilder)this.ConnString;
				string connectionString = settings.ConnectionString;
				return connectionString;
			}
			set
			{
				// Assigning a new string disconnects first, so an open native connection never
				// keeps settings from the old string.
				Disconnect();
				connectionString = value;
			}
		}

		/// <summary>
		/// The DataConnection for the underlying provider
		/// </summary>
		internal override IAuditContext DataConnection
		{
			get
			{
				// Created lazily, so properties such as ConnectionTimeout and Database build the
				// native connection even when the connection is closed.
				if (this._dataConnection == null)
					this.Initialize();
				return this._dataConnection;
			}
		}

		/// <summary>
		/// Gets the time to wait while trying to establish a connection 
		/// before terminating the attempt and generating an error.
		/// </summary>
		/// <value>The connection time-out value.</value>
		public override int ConnectionTimeout
		{
			get { return this.DataConnection.GetTimeout(); }
		}

		/// <summary>
		/// Gets the name of the current database or the database to be used after a connection is opened.
		/// </summary>
		/// <value>The name of the database.</value>
		public override string Database
		{
			get
			{
				return this.DataConnection.GetCatalogName();
			}
		}

		/// <summary>
		/// Gets the name of the data source.
		/// </summary>
		/// <value>The data source.</value>
		public override string DataSource
		{
			get { return ProviderDefaults.SERVER; }
		}

		/// <summary>
		/// The factories.
		/// </summary>
		protected override DbProviderFactory DbProviderFactory
		{
			get { return this.ProviderFactory; }
		}

		/// <summary>
		/// Returns the provider factory for the CData Salesforce.
		/// </summary>
		public SalesforceProviderFactory ProviderFactory
		{
			get
			{
				return SalesforceProviderFactory.Instance;
			}
		}

		/// <summary>
		/// Gets a <see cref="T:System.String" /> that represents the version of the provider.
		/// </summary>
		/// <value>The server version.</value>
		public override string ServerVersion
		{
			get { return "21.0.8091.0"; }
		}

		/// <summary>
		/// Gets a value that indicates the state of the connection during the most recent network operation performed on the connection.
		/// </summary>
		/// <value>The state of the object.</value>
		/// <returns>One of the <see cref="T:System.Data.ConnectionState" /> values.</returns>
		public override ConnectionState State
		{
			// Closed is reported both when no native connection exists and when it exists but is
			// not connected.
			get { return this._dataConnection == null || !this._dataConnection.IsConnected() ? ConnectionState.Closed : ConnectionState.Open; }
	    }

		/// <summary>
		/// Registers a function with the provider.
		/// </summary>
		/// <param name="function">The function.</param>
		public static void RegisterFunction(IFunction function)
        {
            // Registration is static and process-wide; a registered function is visible to every
            // connection.
            FunctionRegistry.Register(function);
        }

		/// <summary>
		/// Begins the database transaction.
		/// </summary>
		/// <param name="isolationLevel">The isolation level.</param>
		/// <returns></returns>
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return this.BeginTransaction(isolationLevel);
		}

		/// <summary>
		/// Begins a database transaction.
		/// </summary>
		/// <param name="isolationLevel">Specifies the isolation level for the transaction.</param>
		/// <returns>A <see cref="SalesforceTransaction" /> object representing the new transaction.</returns>
		public new SalesforceTransaction BeginTransaction(IsolationLevel isolationLevel)
		{
			try
			{
				// A transaction opens the connection implicitly if needed, so the license checks
				// and the connection cost happen here as well.
				if(State != ConnectionState.Open)
				{
					Open();
				}

				// When the source has no transaction support, a transaction object is still
				// returned but no isolation level or begin is sent to the source; callers get the
				// same object shape either way.
				if (_dataConnection.GetOption(DbOptions.SupportTransaction, false))
				{
					// The isolation level must be set before BeginTransaction so that the new
					// transaction uses it.
					DataConnection.SetIsolationLevel((int)isolationLevel);
					DataConnection.BeginTransaction();
					// Only one transaction is tracked; a second call replaces the reference to the
					// first without disposing it.
					_transaction = new SalesforceTransaction(this, isolationLevel);
				}
				else
				{
					_transaction = new SalesforceTransaction(this);
				}
			}
			catch(Exception ex)
			{
				// log the general exception
				throw ExceptionWrapper.PrepareAndLogException(ex);
			}

			// return the transaction
			return _transaction;
		}

		/// <summary>
		/// Enlists the transaction.
		/// </summary>
		/// <param name="transaction">The transaction.</param>
		public override void EnlistTransaction(System.Transactions.Transaction transaction)
		{
		}

		/// <summary>
		///	Changes the current database for an open <see cref="SalesforceConnection" />.
		/// </summary>
		/// <param name="databaseName">Specifies the name of the database for the connection to use.</param>
		public override void ChangeDatabase(string databaseName)
		{
		}

		/// <summary>
		/// Closes the connection.
		/// </summary>
		public override void Close()
		{
			try
			{
				// Dispose any open transaction.
				if (_transaction != null)
				{
					// The transaction is disposed before the base close, so it is released while
					// the native connection is still there.
					_transaction.Dispose();
					_transaction = null;
				}
			    // State is captured before and after the close so that StateChange fires only on a
			    // real transition; closing an already closed connection raises no event.
			    ConnectionState orig = State;
				base.Close();
			    if (orig != State) {
			        OnStateChange(new StateChangeEventArgs(orig, State));
			    }
			}
			catch (Exception ex)
			{
				// log the general exception
				throw ExceptionWrapper.PrepareAndLogException(ex);
			}
		}


		/// <summary>
		/// Creates a command associated with the current connection.
		/// </summary>
		/// <returns></returns>
		protected override DbCommand CreateDbCommand()
		{
			DbCommand command = new SalesforceCommand("", this);
			return command;
		}

		/// <summary>
		/// Creates a command associated with the current connection.
		/// </summary>
		/// <returns></returns>
		public SalesforceCommand CreateCommand()
		{
			SalesforceCommand command = new SalesforceCommand("", this);
			return command;
		}

		/// <summary>
		/// Opens a database connection with the property settings specified by the <see cref="ConnectionString" />.
		/// </summary>
		public override void Open()
		{
		    // Opening an open connection is a no-op and raises no StateChange event.
		    if( State == ConnectionState.Open )
		        return;
			try
			{
				var factoryEntry = ConnectionPoolManager.Create().GetEntry(connectionString);

				// Properties are loaded into the settings only when no pool entry exists for this
				// string; a pooled connection keeps the settings it was created with.
				if (factoryEntry == null)
					InitializeProperties();
			    ConnectionState orig = State;
				base.Open();
			    if (orig != State) {
			        OnStateChange(new StateChangeEventArgs(orig, State));
			    }
			}
			catch (System.ArgumentException)
			{
				// Rethrown unchanged.
				throw;
			}
            catch (DbException)
			{
				// Rethrown unchanged.
				throw;
			}
			catch (Exception ex)
			{
				// log the general exception
				throw ExceptionWrapper.PrepareAndLogException(ex);
			}
		}

		/// <summary>
		/// Internal method to create the underlying DataConnection and assign necessary
		/// data.
		/// </summary>
		internal override void Initialize()
		{
			// Settings must be filled before the native connection is built, because SetLog
			// receives the settings collection right after.
			InitializeProperties();
			this._dataConnection = new NativeConnection(ProviderDefaults.Instance);
			this._dataConnection.SetLog(_connectionSettings);
		}

		/// <summary>
		/// Validates the OEM key or runtime license before the connection is used.
		/// </summary>
		internal void ValidateRuntimeLicense()
		{
		    // Runs the full check only once per instance; after a success, later calls return at
		    // once.
		    if (!rtk_pass) {
		        // A key assigned directly takes priority over RTK in the connection string, and
		        // the connection string's RTK over the native connection property.
		        if (!string.IsNullOrEmpty(connString.RTK) && string.IsNullOrEmpty(this.rtk)) {
		            this.rtk = connString.RTK;
		        }
		        if (string.IsNullOrEmpty(this.rtk)) {
		            this.rtk = this._dataConnection.GetConnectionProperty("rtk");
		        }

		        // Trial/OEM Validation
		        string oemkey = this._dataConnection.GetConnectionProperty("OEMKey");
		        if (!StringUtil.IsEmpty(oemkey)) {
		            if( LicenseValidator.ValidateOemKey(oemkey) ) {
		                rtk_pass = true;
		                // A DataSync_ prefix with a valid key caps MaxRows at the
		                // TrialVersionRowsLimit setting, defaulting to the current MaxRows when
		                // that setting is absent.
		                if (StringUtil.StartsWith(oemkey, "DataSync_", false)) // specific check for DataSync
		                    this._dataConnection.MaxRows = this._dataConnection.GetInt("TrialVersionRowsLimit", this._dataConnection.MaxRows);
		            } else {
		                string logfile = this._dataConnection.GetConnectionProperty("logfile");
		                if (!StringUtil.IsEmpty(logfile)) {
		                    try {
		                        // Log a single warning about the failed validation.
		                        Logger.getInstance(logfile).Log(0, "Error validating license: " + Environment.StackTrace);
		                    } catch (Exception) {}    
		                }
		            }
		        }
		        
		        // Trial/RTK Validation
		        if (! rtk_pass) {
		            // See if we have a valid (non-expired) runtime key
		            try
		            {
		                // Falls back to the runtime key when there is no OEM key or it failed. An
		                // invalid or expired key is logged if a log file is set and then rethrown,
		                // so the caller cannot use the connection.
		                LicenseValidator.GetLicense(14, typeof(SalesforceConnection), rtk, ref daysLeft);
		                rtk_pass = true;
		            }
		            catch (Exception ex) 
		            {
		                string logfile = this._dataConnection.GetConnectionProperty("logfile");
		                if (!StringUtil.IsEmpty(logfile)) {
		                    try {
		                        // Log a single warning about the failed validation.
		                        Logger.getInstance(logfile).Log(0, "Error validating license: " + ex.Message);
		                    } catch (Exception) {}    
		                }
		                
		                throw;
		            }
		        }
		    }
		}

		/// <summary>
		/// Returns information about the most recently executed query.
		/// </summary>
		/// <returns>Information about the most recently executed query</returns>
		public Hashtable GetLastResult()
		{
			Hashtable result = this.LastResult();
			return result;
		}

		/// <summary>
		/// Runs a connection test, which will report stats.
		/// </summary>
		public void TestConnection()
		{
			this.testConnection();
		}

		/// <summary>
		/// This allows setting of connection specific properties not defined by the standard .Net
		/// connection string parameters. 
		/// </summary>
		/// <param name="name">The name of the property to set.</param>
		/// <param name="value">The value for the property.</param>
		public void SetConnectionProperty(string name, object value)
		{
			// Names are stored in upper case, so lookups are case-insensitive. Add is used rather
			// than an indexer, so whether a repeated name throws or overwrites depends on the
			// settings collection.
			_connectionSettings.Add(StringUtil.UCase(name), value);

			// Properties prefixed with _modify_ are also pushed to an existing data connection.
			if (!(_dataConnection == null) && name.StartsWith("_modify_"))
				_dataConnection.SetConnectionProperty(StringUtil.UCase(name), Convert.ToString(value));
		}

		/// <summary>
		/// Retrieves the Information Schema from the underlying data source, in the DataTable format.
		/// </summary>
		/// <returns>DataTable</returns>
		public override DataTable GetSchema()
		{
			return GetSchema(SchemaCollections.MetaDataCollections);
		}

		/// <summary>
		/// Retrieves the Information Schema from the underlying data source, in the DataTable format.
		/// </summary>
		/// <returns>DataTable</returns>
		public override DataTable GetSchema(string collection)
		{
			return GetSchema(collection, (string[])null);
		}

		/// <summary>
		/// Retrieves the Information Schema from the underlying data source, in the DataTable format.
		/// </summary>
		/// <param name="collection">MetaDataCollection to retrieve.</param>
		/// <param name="restrictions">Restrictions to limit the output of the GetSchema method.</param>
		/// <returns>DataTable</returns>
		public override DataTable GetSchema(string collection, string[] restrictions)
		{
			try
			{
				return this.LoadSchema(collection, restrictions);
			}
			catch (DbException)
			{
				// Do nothing here...
				// - the native exception has already been logged.
				throw;
			}
			catch (Exception ex)
			{
				// the native exception has been logged
				throw ExceptionWrapper.PrepareAndLogException(ex);
			}
		}

		/// <summary>
		/// Get/Set a configuration setting for the connection.
		/// </summary>
		/// <param name="config">The name of the configuration setting.</param>
		/// <returns>The value of the configuration setting.</returns>
		public string Config(string config)
		{
			ConfigString m = new ConfigString(config);
			string val = this.LookupConfig(m);
			return val;
		}

		/// <summary>
		/// Clears the pool a connection was taken from, so that it can be
		/// removed or so that all connections in the pool are discarded
		/// when they are closed.
		/// </summary>
		/// <param name="connection">The SalesforceConnection to use to find 
		/// the pool to clear.</param>
		public static void ClearPool(SalesforceConnection connection)
		{
			// A null connection is ignored rather than raising an error.
			if (connection != null)
			{
				var cf = ConnectionPoolManager.Create();
				cf.ClearPool(connection.connectionString);
			}
		}

		/// <summary>
		/// Clears all pools connections were taken from, so that they can be
		/// removed or so that all connections in the pool are discarded
		/// when they are closed.
		/// </summary>
		public static void ClearAllPools()
		{
			var cf = ConnectionPoolManager.Create();
			cf.ClearAll();
		}

		/// <summary>
		/// Clones this instance of the connection.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// The clone shares the runtime key but runs its own license checks and does not copy
			// registered event handlers, connection properties or the open state.
			object clone = new SalesforceConnection(ConnectionString, rtk);
			return clone;
		}

		/// <summary>
		/// Sets the schema definition.
		/// </summary>
		/// <param name="schemaDefinition">The schema definition.</param>
		public void SetSchemaDefinition(ISchemaDefinition schemaDefinition)
		{
			// Passing null clears any schema definition. Both branches need an existing native
			// connection, so the connection should be created or opened first.
			if (schemaDefinition == null)
			{
				_dataConnection.SetSchemaDefinition(null);
			}
			else
			{
				_dataConnection.SetSchemaDefinition(new SchemaDefinitionAdapter(schemaDefinition));
			}
		}

	    public List<SQLWarning> GetWarnings()
	    {
	        List<global::EvdeFen.Sql.SQLWarning> warnings = null;

	        return warnings;
	    }

	    public void ClearWarnings()
	    {

	    }

		/// <summary>
		/// Sets a custom token store factory that the driver should use when
		/// reading security or API tokens.
		/// </summary>
		/// <param name="factory">The token store factory.</param>
		public static void SetTokenStoreFactory(object factory)
		{
			if (factory == null)
			{
				// The message is passed as the parameter name, since the single-argument
				// constructor takes a parameter name.
				throw new ArgumentNullException("Cannot assign null token store factory on connection");
			}
			// The factory is set through a static member, so it affects every connection in the
			// process, not just this instance.
			IAuditContext.SetTokenStoreFactory(new TokenStoreFactoryAdapter(factory));
		}

		/// <summary>
		/// Initializes the properties.
		/// </summary>
		private void InitializeProperties()
		{
			// Each setting is copied from the builder only when absent, so values set earlier
			// through SetConnectionProperty take precedence over the connection string.
			SalesforceConnectionStringBuilder connStr = (SalesforceConnectionStringBuilder)this.ConnString;

		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("AllOrNone")))
		        _connectionSettings.Add(StringUtil.UCase("AllOrNone"), connStr.AllOrNone.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("APIVersion")))
		        _connectionSettings.Add(StringUtil.UCase("APIVersion"), connStr.APIVersion.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("ArchiveMode")))
		        _connectionSettings.Add(StringUtil.UCase("ArchiveMode"), connStr.ArchiveMode.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("AuthScheme")))
		        _connectionSettings.Add(StringUtil.UCase("AuthScheme"), connStr.AuthScheme.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("AutoCache")))
		        _connectionSettings.Add(StringUtil.UCase("AutoCache"), connStr.AutoCache.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("BrowsableSchemas")))
		        _connectionSettings.Add(StringUtil.UCase("BrowsableSchemas"), connStr.BrowsableSchemas.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("BulkAPIConcurrencyMode")))
		        _connectionSettings.Add(StringUtil.UCase("BulkAPIConcurrencyMode"), connStr.BulkAPIConcurrencyMode.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("BulkPageSize")))
		        _connectionSettings.Add(StringUtil.UCase("BulkPageSize"), connStr.BulkPageSize.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("BulkPollingInterval")))
		        _connectionSettings.Add(StringUtil.UCase("BulkPollingInterval"), connStr.BulkPollingInterval.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("BulkQueryTimeout")))
		        _connectionSettings.Add(StringUtil.UCase("BulkQueryTimeout"), connStr.BulkQueryTimeout.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("CacheConnection")))
		        _connectionSettings.Add(StringUtil.UCase("CacheConnection"), connStr.CacheConnection.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("CacheLocation")))
		        _connectionSettings.Add(StringUtil.UCase("CacheLocation"), connStr.CacheLocation.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("CacheMetadata")))
		        _connectionSettings.Add(StringUtil.UCase("CacheMetadata"), connStr.CacheMetadata.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("CacheProvider")))
		        _connectionSettings.Add(StringUtil.UCase("CacheProvider"), connStr.CacheProvider.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("CacheTolerance")))
		        _connectionSettings.Add(StringUtil.UCase("CacheTolerance"), connStr.CacheTolerance.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("CallbackURL")))
		        _connectionSettings.Add(StringUtil.UCase("CallbackURL"), connStr.CallbackURL.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("ConnectionLifeTime")))
		        _connectionSettings.Add(StringUtil.UCase("ConnectionLifeTime"), connStr.ConnectionLifeTime.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("ContinueOnAlterException")))
		        _connectionSettings.Add(StringUtil.UCase("ContinueOnAlterException"), connStr.ContinueOnAlterException.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("CredentialsLocation")))
		        _connectionSettings.Add(StringUtil.UCase("CredentialsLocation"), connStr.CredentialsLocation.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("FilterScope")))
		        _connectionSettings.Add(StringUtil.UCase("FilterScope"), connStr.FilterScope.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("FirewallPassword")))
		        _connectionSettings.Add(StringUtil.UCase("FirewallPassword"), connStr.FirewallPassword.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("FirewallPort")))
		        _connectionSettings.Add(StringUtil.UCase("FirewallPort"), connStr.FirewallPort.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("FirewallServer")))
		        _connectionSettings.Add(StringUtil.UCase("FirewallServer"), connStr.FirewallServer.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("FirewallType")))
		        _connectionSettings.Add(StringUtil.UCase("FirewallType"), connStr.FirewallType.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("FirewallUser")))
		        _connectionSettings.Add(StringUtil.UCase("FirewallUser"), connStr.FirewallUser.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("IncludeMetadataDescription")))
		        _connectionSettings.Add(StringUtil.UCase("IncludeMetadataDescription"), connStr.IncludeMetadataDescription.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("InitiateOAuth")))
		        _connectionSettings.Add(StringUtil.UCase("InitiateOAuth"), connStr.InitiateOAuth.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("Location")))
		        _connectionSettings.Add(StringUtil.UCase("Location"), connStr.Location.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("Logfile")))
		        _connectionSettings.Add(StringUtil.UCase("Logfile"), connStr.Logfile.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("LoginURL")))
		        _connectionSettings.Add(StringUtil.UCase("LoginURL"), connStr.LoginURL.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("LogModules")))
		        _connectionSettings.Add(StringUtil.UCase("LogModules"), connStr.LogModules.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("MaxLogFileCount")))
		        _connectionSettings.Add(StringUtil.UCase("MaxLogFileCount"), connStr.MaxLogFileCount.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("MaxLogFileSize")))
		        _connectionSettings.Add(StringUtil.UCase("MaxLogFileSize"), connStr.MaxLogFileSize.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("MaxRows")))
		        _connectionSettings.Add(StringUtil.UCase("MaxRows"), connStr.MaxRows.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthAccessToken")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthAccessToken"), connStr.OAuthAccessToken.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthAccessTokenURL")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthAccessTokenURL"), connStr.OAuthAccessTokenURL.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthAuthorizationURL")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthAuthorizationURL"), connStr.OAuthAuthorizationURL.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthClientId")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthClientId"), connStr.OAuthClientId.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthClientSecret")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthClientSecret"), connStr.OAuthClientSecret.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthExpiresIn")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthExpiresIn"), connStr.OAuthExpiresIn.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthGrantType")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthGrantType"), connStr.OAuthGrantType.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthJWTCert")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthJWTCert"), connStr.OAuthJWTCert.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthJWTCertPassword")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthJWTCertPassword"), connStr.OAuthJWTCertPassword.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthJWTCertSubject")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthJWTCertSubject"), connStr.OAuthJWTCertSubject.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthJWTCertType")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthJWTCertType"), connStr.OAuthJWTCertType.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthJWTIssuer")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthJWTIssuer"), connStr.OAuthJWTIssuer.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthJWTSubject")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthJWTSubject"), connStr.OAuthJWTSubject.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthRefreshToken")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthRefreshToken"), connStr.OAuthRefreshToken.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthServerURL")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthServerURL"), connStr.OAuthServerURL.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthSettingsLocation")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthSettingsLocation"), connStr.OAuthSettingsLocation.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthTokenTimestamp")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthTokenTimestamp"), connStr.OAuthTokenTimestamp.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("OAuthVerifier")))
		        _connectionSettings.Add(StringUtil.UCase("OAuthVerifier"), connStr.OAuthVerifier.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("Offline")))
		        _connectionSettings.Add(StringUtil.UCase("Offline"), connStr.Offline.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("Other")))
		        _connectionSettings.Add(StringUtil.UCase("Other"), connStr.Other.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("Password")))
		        _connectionSettings.Add(StringUtil.UCase("Password"), connStr.Password.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("PoolIdleTimeout")))
		        _connectionSettings.Add(StringUtil.UCase("PoolIdleTimeout"), connStr.PoolIdleTimeout.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("PoolMaxSize")))
		        _connectionSettings.Add(StringUtil.UCase("PoolMaxSize"), connStr.PoolMaxSize.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("PoolMinSize")))
		        _connectionSettings.Add(StringUtil.UCase("PoolMinSize"), connStr.PoolMinSize.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("PoolWaitTime")))
		        _connectionSettings.Add(StringUtil.UCase("PoolWaitTime"), connStr.PoolWaitTime.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("ProxyAuthScheme")))
		        _connectionSettings.Add(StringUtil.UCase("ProxyAuthScheme"), connStr.ProxyAuthScheme.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("ProxyAutoDetect")))
		        _connectionSettings.Add(StringUtil.UCase("ProxyAutoDetect"), connStr.ProxyAutoDetect.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("ProxyExceptions")))
		        _connectionSettings.Add(StringUtil.UCase("ProxyExceptions"), connStr.ProxyExceptions.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("ProxyPassword")))
		        _connectionSettings.Add(StringUtil.UCase("ProxyPassword"), connStr.ProxyPassword.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("ProxyPort")))
		        _connectionSettings.Add(StringUtil.UCase("ProxyPort"), connStr.ProxyPort.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("ProxyServer")))
		        _connectionSettings.Add(StringUtil.UCase("ProxyServer"), connStr.ProxyServer.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("ProxySSLType")))
		        _connectionSettings.Add(StringUtil.UCase("ProxySSLType"), connStr.ProxySSLType.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("ProxyUser")))
		        _connectionSettings.Add(StringUtil.UCase("ProxyUser"), connStr.ProxyUser.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("PseudoColumns")))
		        _connectionSettings.Add(StringUtil.UCase("PseudoColumns"), connStr.PseudoColumns.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("Readonly")))
		        _connectionSettings.Add(StringUtil.UCase("Readonly"), connStr.Readonly.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("RTK")))
		        _connectionSettings.Add(StringUtil.UCase("RTK"), connStr.RTK.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("SecurityToken")))
		        _connectionSettings.Add(StringUtil.UCase("SecurityToken"), connStr.SecurityToken.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("ServerSideAggregation")))
		        _connectionSettings.Add(StringUtil.UCase("ServerSideAggregation"), connStr.ServerSideAggregation.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("SessionTimeout")))
		        _connectionSettings.Add(StringUtil.UCase("SessionTimeout"), connStr.SessionTimeout.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("SkipFormulaFields")))
		        _connectionSettings.Add(StringUtil.UCase("SkipFormulaFields"), connStr.SkipFormulaFields.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("SSLServerCert")))
		        _connectionSettings.Add(StringUtil.UCase("SSLServerCert"), connStr.SSLServerCert.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("SSOExchangeUrl")))
		        _connectionSettings.Add(StringUtil.UCase("SSOExchangeUrl"), connStr.SSOExchangeUrl.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("SSOLoginURL")))
		        _connectionSettings.Add(StringUtil.UCase("SSOLoginURL"), connStr.SSOLoginURL.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("SSOProperties")))
		        _connectionSettings.Add(StringUtil.UCase("SSOProperties"), connStr.SSOProperties.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("SupportEnhancedSQL")))
		        _connectionSettings.Add(StringUtil.UCase("SupportEnhancedSQL"), connStr.SupportEnhancedSQL.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("Tables")))
		        _connectionSettings.Add(StringUtil.UCase("Tables"), connStr.Tables.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("Timeout")))
		        _connectionSettings.Add(StringUtil.UCase("Timeout"), connStr.Timeout.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("UseBulkAPI")))
		        _connectionSettings.Add(StringUtil.UCase("UseBulkAPI"), connStr.UseBulkAPI.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("UseConnectionPooling")))
		        _connectionSettings.Add(StringUtil.UCase("UseConnectionPooling"), connStr.UseConnectionPooling.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("UseDisplayNames")))
		        _connectionSettings.Add(StringUtil.UCase("UseDisplayNames"), connStr.UseDisplayNames.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("User")))
		        _connectionSettings.Add(StringUtil.UCase("User"), connStr.User.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("UseSandbox")))
		        _connectionSettings.Add(StringUtil.UCase("UseSandbox"), connStr.UseSandbox.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("Verbosity")))
		        _connectionSettings.Add(StringUtil.UCase("Verbosity"), connStr.Verbosity.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("Views")))
		        _connectionSettings.Add(StringUtil.UCase("Views"), connStr.Views.ToString());
		    if (!_connectionSettings.ContainsKey(StringUtil.UCase("WaitForBulkResults")))
		        _connectionSettings.Add(StringUtil.UCase("WaitForBulkResults"), connStr.WaitForBulkResults.ToString());

		    // Undocumented properties are added with Add and without a presence check, so a key
		    // already in the settings is handled by the collection's duplicate rules.
		    foreach(KeyValuePair<string, string> kvp in connStr.UndocumentedProperties)
		        _connectionSettings.Add(StringUtil.UCase(kvp.Key), kvp.Value);
		}
	}
}
