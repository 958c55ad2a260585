/*
 * Builds, parses and normalizes connection strings for an Azure DevOps data provider on top of
 * DbConnectionStringBuilder. Each documented setting is held twice: as a typed backing field, and
 * as a string in the base store under its spaced display keyword, and every property setter writes
 * both through SetValue. The indexer strips whitespace from a key, lowercases it and passes it to
 * TryGetValue or TrySetValue, which map it either to a typed property or to a fixed list of
 * undocumented keywords kept in a separate dictionary. The ConnectionString getter merges both
 * sources, and Clear and Remove restore the defaults the DefaultValue attributes declare.
 */
using System;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text.RegularExpressions;

using System.Data.CData.AzureDevOps;
using DevOpsConnector;

namespace System.Data.CData.AzureDevOps {
	/// <summary>
	/// The AzureDevOpsConnectionStringBuilder class provides a simple way to create and manage the contents of connection strings used by the AzureDevOpsConnection class.
	/// </summary>
	[TypeConverter(typeof(AzureDevOpsConnectionStringBuilderPropertySorter))]
	[DefaultProperty("AuthScheme")]
	public class AzureDevOpsConnectionStringBuilder : DbConnectionStringBuilder {
		#region Constructors
		/// <summary>
		/// Starts from the empty string, which the ConnectionString setter passes straight to the
		/// base without parsing, so the new instance holds only the defaults that Clear assigns.
		/// </summary>
		public AzureDevOpsConnectionStringBuilder() : this("") {
		}

		/// <summary>
		/// Cache of the display keywords returned by Keys. It is built on first read and kept for
		/// the life of the instance, and Clear does not reset it.
		/// </summary>
		private ReadOnlyCollection<string> _validKeyWords = null;
		/// <summary>
		/// Case-insensitive ordinal comparer behind every keyword match. TryGetValue and
		/// TrySetValue lowercase their key first, so there it only meets exact matches. Remove and
		/// ContainsKey compare the caller's raw key and rely on it to accept both "auth scheme" and
		/// "AUTH SCHEME".
		/// </summary>
		private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

		/// <summary>
		/// Initializes a new instance of the AzureDevOpsConnectionStringBuilder class. The provided connection string provides the data for the instance's internal connection information.
		/// </summary>
		/// <param name="connString">The basis for the object's internal connection information. Parsed into name/value pairs. Invalid key names raise KeyNotFoundException.</param>
		public AzureDevOpsConnectionStringBuilder(string connString) {
			// Clear must run before parsing because the backing fields have no initializers.
			// Without it, a setting the connection string does not mention would read as null, 0
			// or false instead of its declared default; AuthScheme, for example, would be null
			// rather than "OAuth".
			Clear();
			// Assigns through this class's own ConnectionString, which normalizes the text before
			// the base store receives it.
			ConnectionString = connString;
		}
		#endregion

		#region Connection Management
		/// <summary>
		/// Gets or sets the connection string associated with this builder.
		/// </summary>
		public string ConnectionString {
			// Declared without override, so code holding a DbConnectionStringBuilder reference
			// reaches the base property instead of this one. The getter emits only what has been
			// set: first the documented keywords that have an entry in the base store, then the
			// undocumented keywords present in the dictionary, all with lowercase keys.
			get {
				ConnectionStringWriter builder = new ConnectionStringWriter();
				string cleansedKey;
				// Keys yields only the documented display keywords, so undocumented settings are
				// never reached by this loop; they get their own pass below.
				foreach (string key in this.Keys) {
					cleansedKey = key.ToLowerInvariant();
					object obj;
					// ShouldSerialize is inherited and reports whether the keyword has an entry in
					// the base store, so a property still holding its default from Clear is left
					// out. Assigning a value, even the default or an empty string, creates that
					// entry through SetValue and makes the key appear. TryGetValue resolves the
					// lowercased display key because it strips the spaces anyway.
					if (ShouldSerialize(cleansedKey) && TryGetValue(cleansedKey, out obj)) {
						// The indexer returns the typed value boxed, and it is turned back into
						// text with the invariant culture. If CacheTolerance was set to 300, for
						// example, "300" is written, and a bool becomes "True" or "False" whatever
						// the thread's culture.
						builder.SetProperty(cleansedKey, this[cleansedKey] == null ? null : Convert.ToString(this[cleansedKey], System.Globalization.CultureInfo.InvariantCulture));
					}
				}
				// Walks the fixed keyword list rather than the dictionary. Output therefore
				// follows list order, and dictionary entries outside the list, such as "_persist_"
				// keys, are never written.
				foreach (string key in this.ProviderUndocumentedPropertyList) {
					cleansedKey = key.ToLowerInvariant();
					if (this.UndocumentedProperties.ContainsKey(cleansedKey)) {
						// Undocumented values are stored as strings by TrySetValue, so they are
						// passed to the writer without conversion.
						builder.SetProperty(cleansedKey, this.UndocumentedProperties[cleansedKey]); 
					}
				}
				// ConnectionStringWriter decides the textual form of the result, including
				// separators and any quoting.
				string result =  builder.ToConnectionString();
				return result;
			}
			// Normalizes incoming text by reading it pair by pair and writing each pair out again,
			// then hands the rewritten string to the base property.
			set {
				// Null and empty input skip the reader and writer and reach the base setter
				// unchanged; the parameterless constructor goes through this path.
				if (String.IsNullOrEmpty(value)) {
					base.ConnectionString = value;
					return;
				}

		     	// ReadNext returns one key/value pair per call and null once the input is
		     	// exhausted, which ends the loop below.
		     	ConnectionStringReader externalConnection = new ConnectionStringReader(value);

		     	ConnectionStringWriter result = new ConnectionStringWriter();
		     	ConnectionStringPair pair;
		     	while ((pair = externalConnection.ReadNext()) != null) 
		     	{
                    // Keys and values are copied as read, without the whitespace stripping and
                    // lowercasing that the indexer applies.
                    result.SetProperty(pair.Key, pair.Value);
		     	}
				// The base setter receives the writer's output, not the caller's original text.
				base.ConnectionString = result.ToConnectionString();
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// A comma separated list of supported apply transformations. Set to off to indicate none, will disable auto detect.
		/// </summary>
		[CandidateValue("All,off,aggregate")]
		[DisplayName("Apply Transformations")]
		[Description("A comma separated list of supported apply transformations. Set to off to indicate none, will disable auto detect.")]
		[Category("")]
		[DefaultValue("All")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(AzureDevOpsConnectionStringBuilderConverter))]
		public string ApplyTransformations {
			get { 
				return _ApplyTransformations;
			}
			set {
				// Every property setter follows this order: the typed field first, then SetValue
				// mirrors the value into the base store under the display keyword. That keyword
				// must match the entry in Keys and the literal in Remove in spelling and spacing.
				// Otherwise the ConnectionString getter would not find the entry through
				// ShouldSerialize, and Remove would not reset the field.
				_ApplyTransformations = value;
				SetValue("Apply Transformations", value);
			}
		}
		/// <summary>
		/// Typed value behind ApplyTransformations. It is null until Clear assigns "All", and both
		/// constructors make Clear run first.
		/// </summary>
		private string _ApplyTransformations;

		/// <summary>
		/// Whether to use Basic Authentication or OAuth Authentication when connecting to Azure DevOps.
		/// </summary>
		[CandidateValue("OAuth,Basic")]
		[DisplayName("Auth Scheme")]
		[Description("Whether to use Basic Authentication or OAuth Authentication when connecting to Azure DevOps.")]
		[Category("Authentication")]
		[DefaultValue("OAuth")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(AzureDevOpsConnectionStringBuilderConverter))]
		public string AuthScheme {
			get { 
				return _AuthScheme;
			}
			set {
				// The value is not checked against the CandidateValue list. Any string, including
				// one other than OAuth or Basic, is stored and mirrored as given.
				_AuthScheme = value;
				SetValue("Auth Scheme", value);
			}
		}
		private string _AuthScheme;

		/// <summary>
		/// Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .
		/// </summary>
		[DisplayName("Auto Cache")]
		[Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
		[Category("Caching")]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		public bool AutoCache {
			get { 
				return _AutoCache;
			}
			set {
				// The typed field keeps the bool, and SetValue stores its text form "True" or
				// "False" in the base store.
				_AutoCache = value;
				SetValue("Auto Cache", value);
			}
		}
		private bool _AutoCache;

		/// <summary>
		/// The edition of AzureDevOps being used. Set either [AzureDevOps Online] or [AzureDevOps OnPremise].
		/// </summary>
		[CandidateValue("AzureDevOps Online,AzureDevOps OnPremise")]
		[DisplayName("Azure Dev Ops Edition")]
		[Description("The edition of AzureDevOps being used. Set either [AzureDevOps Online] or [AzureDevOps OnPremise].")]
		[Category("Authentication")]
		[DefaultValue("AzureDevOps Online")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(AzureDevOpsConnectionStringBuilderConverter))]
		[MyBrowsable]
		public string AzureDevOpsEdition {
			get { 
				return _AzureDevOpsEdition;
			}
			set {
				_AzureDevOpsEdition = value;
				// The display keyword is "Azure Dev Ops Edition", with a space between Dev and
				// Ops, while TryGetValue matches the spaceless "azuredevopsedition". Both forms
				// work through the indexer because it removes all whitespace before comparing.
				SetValue("Azure Dev Ops Edition", value);
			}
		}
		private string _AzureDevOpsEdition;

		/// <summary>
		/// The REST API version of AzureDevOps being used. Set either [6.0] or [5.1].
		/// </summary>
		[CandidateValue("6.0,5.1")]
		[DisplayName("Azure Dev Ops Service API")]
		[Description("The REST API version of AzureDevOps being used. Set either [6.0] or [5.1].")]
		[Category("Authentication")]
		[DefaultValue("6.0")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(AzureDevOpsConnectionStringBuilderConverter))]
		public string AzureDevOpsServiceAPI {
			get { 
				return _AzureDevOpsServiceAPI;
			}
			set {
				// Held as text, so "6.0" stays a string and is never parsed as a number, whatever
				// the culture.
				_AzureDevOpsServiceAPI = value;
				SetValue("Azure Dev Ops Service API", value);
			}
		}
		private string _AzureDevOpsServiceAPI;

		/// <summary>
		/// The Azure Environment to use when establishing a connection.
		/// </summary>
		[CandidateValue("GLOBAL,CHINA,USGOVT,USGOVTDOD")]
		[DisplayName("Azure Environment")]
		[Description("The Azure Environment to use when establishing a connection.")]
		[Category("Azure Authentication")]
		[DefaultValue("GLOBAL")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(AzureDevOpsConnectionStringBuilderConverter))]
		public string AzureEnvironment {
			get { 
				return _AzureEnvironment;
			}
			set {
				// Case is kept as written; a lowercase "global" is stored as is, not folded to the
				// candidate spelling.
				_AzureEnvironment = value;
				SetValue("Azure Environment", value);
			}
		}
		private string _AzureEnvironment;

		/// <summary>
		/// The Microsoft Online tenant being used to access data. If not specified, your default tentant will be used.
		/// </summary>
		[DisplayName("Azure Tenant")]
		[Description("The Microsoft Online tenant being used to access data. If not specified, your default tentant will be used.")]
		[Category("Azure Authentication")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[MyBrowsable]
		public string AzureTenant {
			get { 
				return _AzureTenant;
			}
			set {
				// The empty default from Clear only lives in the field. Once this setter runs,
				// even with "", the base store holds an entry, so the key is serialized from then
				// on.
				_AzureTenant = value;
				SetValue("Azure Tenant", value);
			}
		}
		private string _AzureTenant;

		/// <summary>
		/// This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.
		/// </summary>
		[DisplayName("Browsable Schemas")]
		[Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
		[Category("Schema")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string BrowsableSchemas {
			get { 
				return _BrowsableSchemas;
			}
			set {
				// The comma-separated list is kept as one string; nothing in the builder splits or
				// checks it.
				_BrowsableSchemas = value;
				SetValue("Browsable Schemas", value);
			}
		}
		private string _BrowsableSchemas;

/// <summary>
/// Matches any run of whitespace. TryGetValue and TrySetValue replace every match with nothing, so
/// "Auth Scheme", "AuthScheme" and a key with a tab between the words all become "authscheme". The
/// field is static, so one Regex instance serves every builder.
/// </summary>
static Regex regex = new Regex("\\s+");

        /// <summary>
        /// Gets or sets the value associated with the specified key.
        /// </summary>
		public override object this[string key] {
			// Reads go through TryGetValue, so a display keyword, its spaceless form or a listed
			// undocumented keyword all resolve. An undocumented keyword that was never set returns
			// null rather than throwing.
			get {
				object value = null;
				if (TryGetValue(key, out value)) {
					return value;
				} else {
					// Only keys that TryGetValue rejects reach here; the exception from
					// InvalidKeyword names the key exactly as the caller passed it, before
					// normalization.
					throw InvalidKeyword(key);
				}
			}
			// Writes go through TrySetValue, which converts the value to the property's type. A
			// conversion error, such as Convert.ToInt32 on "abc", surfaces as FormatException;
			// only an unrecognized key becomes the InvalidKeyword exception.
			set {
				if(!TrySetValue(key, value)) {
					throw InvalidKeyword(key);
				}
			}
		}


		/// <summary>
		/// Clears the contents of the AzureDevOpsConnectionStringBuilder instance.
		/// </summary>
		public override void Clear() {
			// Restores each backing field to the value its DefaultValue attribute declares. The
			// fields are written directly rather than through the properties, so nothing is
			// mirrored into the base store, and base.Clear then empties that store. After Clear,
			// ShouldSerialize is false for every keyword.
			_ApplyTransformations = "All";
			_AuthScheme = "OAuth";
			_AutoCache = false;
			_AzureDevOpsEdition = "AzureDevOps Online";
			_AzureDevOpsServiceAPI = "6.0";
			_AzureEnvironment = "GLOBAL";
			_AzureTenant = "";
			_BrowsableSchemas = "";
			_CacheConnection = "";
			// Path defaults keep %APPDATA% unexpanded; nothing in this class expands environment
			// variables.
			_CacheLocation = "%APPDATA%\\CData\\AzureDevOps Data Provider";
			_CacheMetadata = false;
			_CacheProvider = "";
			_CacheTolerance = 600;
			_CallbackURL = "";
			_ConnectionLifeTime = 0;
			_FirewallPassword = "";
			_FirewallPort = 0;
			_FirewallServer = "";
			_FirewallType = "NONE";
			_FirewallUser = "";
			_InitiateOAuth = "OFF";
			_Location = "%APPDATA%\\CData\\AzureDevOps Data Provider\\Schema";
			_Logfile = "";
			_LogModules = "";
			// -1 is the default for both MaxLogFileCount and MaxRows. The builder only stores and
			// returns it.
			_MaxLogFileCount = -1;
			_MaxLogFileSize = "100MB";
			_MaxRows = -1;
			_OAuthAccessToken = "";
			_OAuthClientId = "";
			_OAuthClientSecret = "";
			_OAuthExpiresIn = "";
			_OAuthRefreshToken = "";
			_OAuthSettingsLocation = "%APPDATA%\\CData\\AzureDevOps Data Provider\\OAuthSettings.txt";
			_OAuthTokenTimestamp = "";
			_OAuthVerifier = "";
			_Offline = false;
			_Organization = "";
			_Other = "";
			_PersonalAccessToken = "";
			_PoolIdleTimeout = 60;
			_PoolMaxSize = 100;
			_PoolMinSize = 1;
			_PoolWaitTime = 60;
			_ProjectId = "";
			_ProxyAuthScheme = "BASIC";
			_ProxyAutoDetect = true;
			_ProxyExceptions = "";
			_ProxyPassword = "";
			_ProxyPort = 80;
			_ProxyServer = "";
			_ProxySSLType = "AUTO";
			_ProxyUser = "";
			_PseudoColumns = "";
			_Readonly = false;
			_RTK = "";
			_Schema = "REST";
			_SSLServerCert = "";
			_Tables = "";
			_Timeout = 60;
			_URL = "";
			_UseConnectionPooling = false;
			_User = "";
			_Verbosity = "1";
			_Views = "";
			// Dropping the dictionary discards every undocumented value; UndocumentedProperties
			// creates an empty one on next access.
			_undocumentedProperties = null;
			// Runs after the fields are reset, so the base store ends empty while the fields hold
			// their non-empty defaults.
			base.Clear();
		}

		/// <summary>
		/// Gets the collection of supported keywords.
		/// </summary>
		public override ICollection Keys {
			get {
				// Built on first access only. The list holds the 64 spaced display keywords, one
				// per typed property and the same strings passed to SetValue, and leaves out every
				// undocumented keyword.
				if (_validKeyWords == null) {
					var keyWords = new List<string>();
					keyWords.Add("Apply Transformations");
					keyWords.Add("Auth Scheme");
					keyWords.Add("Auto Cache");
					keyWords.Add("Azure Dev Ops Edition");
					keyWords.Add("Azure Dev Ops Service API");
					keyWords.Add("Azure Environment");
					keyWords.Add("Azure Tenant");
					keyWords.Add("Browsable Schemas");
					keyWords.Add("Cache Connection");
					keyWords.Add("Cache Location");
					keyWords.Add("Cache Metadata");
					keyWords.Add("Cache Provider");
					keyWords.Add("Cache Tolerance");
					keyWords.Add("Callback URL");
					keyWords.Add("Connection Life Time");
					keyWords.Add("Firewall Password");
					keyWords.Add("Firewall Port");
					keyWords.Add("Firewall Server");
					keyWords.Add("Firewall Type");
					keyWords.Add("Firewall User");
					keyWords.Add("Initiate OAuth");
					keyWords.Add("Location");
					keyWords.Add("Logfile");
					keyWords.Add("Log Modules");
					keyWords.Add("Max Log File Count");
					keyWords.Add("Max Log File Size");
					keyWords.Add("Max Rows");
					keyWords.Add("OAuth Access Token");
					keyWords.Add("OAuth Client Id");
					keyWords.Add("OAuth Client Secret");
					keyWords.Add("OAuth Expires In");
					keyWords.Add("OAuth Refresh Token");
					keyWords.Add("OAuth Settings Location");
					keyWords.Add("OAuth Token Timestamp");
					keyWords.Add("OAuth Verifier");
					keyWords.Add("Offline");
					keyWords.Add("Organization");
					keyWords.Add("Other");
					keyWords.Add("Personal Access Token");
					keyWords.Add("Pool Idle Timeout");
					keyWords.Add("Pool Max Size");
					keyWords.Add("Pool Min Size");
					keyWords.Add("Pool Wait Time");
					keyWords.Add("Project Id");
					keyWords.Add("Proxy Auth Scheme");
					keyWords.Add("Proxy Auto Detect");
					keyWords.Add("Proxy Exceptions");
					keyWords.Add("Proxy Password");
					keyWords.Add("Proxy Port");
					keyWords.Add("Proxy Server");
					keyWords.Add("Proxy SSL Type");
					keyWords.Add("Proxy User");
					keyWords.Add("Pseudo Columns");
					keyWords.Add("Readonly");
					keyWords.Add("RTK");
					keyWords.Add("Schema");
					keyWords.Add("SSL Server Cert");
					keyWords.Add("Tables");
					keyWords.Add("Timeout");
					keyWords.Add("URL");
					keyWords.Add("Use Connection Pooling");
					keyWords.Add("User");
					keyWords.Add("Verbosity");
					keyWords.Add("Views");
					// Copied into an array and wrapped read-only, so callers of Keys cannot add or
					// remove keywords.
					_validKeyWords = new ReadOnlyCollection<string>(keyWords.ToArray());
				}
				return _validKeyWords;
			}
		}

		/// <summary>
		/// Retrieves the value for the specified key from this AzureDevOpsConnectionStringBuilder.
		/// </summary>
		public override bool TryGetValue(string key, out object value) {
			// Normalizes the key by deleting all whitespace and lowercasing it, so the comparisons
			// below can use compact lowercase names. A null key fails here, in Regex.Replace, with
			// ArgumentNullException before any lookup.
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			// Set in advance so that any path that finds no stored value, including a false
			// return, leaves the out parameter null.
			value = null;
			// Typed keywords are tried one at a time in a fixed chain. The first match returns the
			// current property value, which is the default from Clear if the key was never set.
			if (_comparer.Compare(key,"applytransformations")==0) {
				value = ApplyTransformations;
				return true;
			}
			if (_comparer.Compare(key,"authscheme")==0) {
				value = AuthScheme;
				return true;
			}
			if (_comparer.Compare(key,"autocache")==0) {
				// Bool and int properties come back boxed in their own type, not as strings;
				// callers such as the ConnectionString getter convert them.
				value = AutoCache;
				return true;
			}
			if (_comparer.Compare(key,"azuredevopsedition")==0) {
				value = AzureDevOpsEdition;
				return true;
			}
			if (_comparer.Compare(key,"azuredevopsserviceapi")==0) {
				value = AzureDevOpsServiceAPI;
				return true;
			}
			if (_comparer.Compare(key,"azureenvironment")==0) {
				value = AzureEnvironment;
				return true;
			}
			if (_comparer.Compare(key,"azuretenant")==0) {
				value = AzureTenant;
				return true;
			}
			if (_comparer.Compare(key,"browsableschemas")==0) {
				value = BrowsableSchemas;
				return true;
			}
			if (_comparer.Compare(key,"cacheconnection")==0) {
				value = CacheConnection;
				return true;
			}
			if (_comparer.Compare(key,"cachelocation")==0) {
				value = CacheLocation;
				return true;
			}
			if (_comparer.Compare(key,"cachemetadata")==0) {
				value = CacheMetadata;
				return true;
			}
			if (_comparer.Compare(key,"cacheprovider")==0) {
				value = CacheProvider;
				return true;
			}
			if (_comparer.Compare(key,"cachetolerance")==0) {
				// After Clear, for example, "Cache Tolerance" normalizes to "cachetolerance" and
				// yields the boxed int 600.
				value = CacheTolerance;
				return true;
			}
			if (_comparer.Compare(key,"callbackurl")==0) {
				value = CallbackURL;
				return true;
			}
			if (_comparer.Compare(key,"connectionlifetime")==0) {
				value = ConnectionLifeTime;
				return true;
			}
			if (_comparer.Compare(key,"firewallpassword")==0) {
				value = FirewallPassword;
				return true;
			}
			if (_comparer.Compare(key,"firewallport")==0) {
				value = FirewallPort;
				return true;
			}
			if (_comparer.Compare(key,"firewallserver")==0) {
				value = FirewallServer;
				return true;
			}
			if (_comparer.Compare(key,"firewalltype")==0) {
				value = FirewallType;
				return true;
			}
			if (_comparer.Compare(key,"firewalluser")==0) {
				value = FirewallUser;
				return true;
			}
			if (_comparer.Compare(key,"initiateoauth")==0) {
				value = InitiateOAuth;
				return true;
			}
			if (_comparer.Compare(key,"location")==0) {
				value = Location;
				return true;
			}
			if (_comparer.Compare(key,"logfile")==0) {
				value = Logfile;
				return true;
			}
			if (_comparer.Compare(key,"logmodules")==0) {
				value = LogModules;
				return true;
			}
			if (_comparer.Compare(key,"maxlogfilecount")==0) {
				value = MaxLogFileCount;
				return true;
			}
			if (_comparer.Compare(key,"maxlogfilesize")==0) {
				value = MaxLogFileSize;
				return true;
			}
			if (_comparer.Compare(key,"maxrows")==0) {
				value = MaxRows;
				return true;
			}
			if (_comparer.Compare(key,"oauthaccesstoken")==0) {
				value = OAuthAccessToken;
				return true;
			}
			if (_comparer.Compare(key,"oauthclientid")==0) {
				value = OAuthClientId;
				return true;
			}
			if (_comparer.Compare(key,"oauthclientsecret")==0) {
				value = OAuthClientSecret;
				return true;
			}
			if (_comparer.Compare(key,"oauthexpiresin")==0) {
				value = OAuthExpiresIn;
				return true;
			}
			if (_comparer.Compare(key,"oauthrefreshtoken")==0) {
				value = OAuthRefreshToken;
				return true;
			}
			if (_comparer.Compare(key,"oauthsettingslocation")==0) {
				value = OAuthSettingsLocation;
				return true;
			}
			if (_comparer.Compare(key,"oauthtokentimestamp")==0) {
				value = OAuthTokenTimestamp;
				return true;
			}
			if (_comparer.Compare(key,"oauthverifier")==0) {
				value = OAuthVerifier;
				return true;
			}
			if (_comparer.Compare(key,"offline")==0) {
				value = Offline;
				return true;
			}
			if (_comparer.Compare(key,"organization")==0) {
				value = Organization;
				return true;
			}
			if (_comparer.Compare(key,"other")==0) {
				value = Other;
				return true;
			}
			if (_comparer.Compare(key,"personalaccesstoken")==0) {
				value = PersonalAccessToken;
				return true;
			}
			if (_comparer.Compare(key,"poolidletimeout")==0) {
				value = PoolIdleTimeout;
				return true;
			}
			if (_comparer.Compare(key,"poolmaxsize")==0) {
				value = PoolMaxSize;
				return true;
			}
			if (_comparer.Compare(key,"poolminsize")==0) {
				value = PoolMinSize;
				return true;
			}
			if (_comparer.Compare(key,"poolwaittime")==0) {
				value = PoolWaitTime;
				return true;
			}
			if (_comparer.Compare(key,"projectid")==0) {
				value = ProjectId;
				return true;
			}
			if (_comparer.Compare(key,"proxyauthscheme")==0) {
				value = ProxyAuthScheme;
				return true;
			}
			if (_comparer.Compare(key,"proxyautodetect")==0) {
				value = ProxyAutoDetect;
				return true;
			}
			if (_comparer.Compare(key,"proxyexceptions")==0) {
				value = ProxyExceptions;
				return true;
			}
			if (_comparer.Compare(key,"proxypassword")==0) {
				value = ProxyPassword;
				return true;
			}
			if (_comparer.Compare(key,"proxyport")==0) {
				value = ProxyPort;
				return true;
			}
			if (_comparer.Compare(key,"proxyserver")==0) {
				value = ProxyServer;
				return true;
			}
			if (_comparer.Compare(key,"proxyssltype")==0) {
				value = ProxySSLType;
				return true;
			}
			if (_comparer.Compare(key,"proxyuser")==0) {
				value = ProxyUser;
				return true;
			}
			if (_comparer.Compare(key,"pseudocolumns")==0) {
				value = PseudoColumns;
				return true;
			}
			if (_comparer.Compare(key,"readonly")==0) {
				value = Readonly;
				return true;
			}
			if (_comparer.Compare(key,"rtk")==0) {
				value = RTK;
				return true;
			}
			if (_comparer.Compare(key,"schema")==0) {
				value = Schema;
				return true;
			}
			if (_comparer.Compare(key,"sslservercert")==0) {
				value = SSLServerCert;
				return true;
			}
			if (_comparer.Compare(key,"tables")==0) {
				value = Tables;
				return true;
			}
			if (_comparer.Compare(key,"timeout")==0) {
				value = Timeout;
				return true;
			}
			if (_comparer.Compare(key,"url")==0) {
				value = URL;
				return true;
			}
			if (_comparer.Compare(key,"useconnectionpooling")==0) {
				value = UseConnectionPooling;
				return true;
			}
			if (_comparer.Compare(key,"user")==0) {
				value = User;
				return true;
			}
			if (_comparer.Compare(key,"verbosity")==0) {
				value = Verbosity;
				return true;
			}
			if (_comparer.Compare(key,"views")==0) {
				value = Views;
				return true;
			}
			// An undocumented keyword counts as known even when unset: the call returns true with
			// value null, so the indexer getter does not throw for it. List.Contains compares
			// case-sensitively, which matches here only because the key was lowercased above and
			// every list entry is lowercase.
			if (ProviderUndocumentedPropertyList.Contains(key)) {
				if (UndocumentedProperties.ContainsKey(key)) {
					value = UndocumentedProperties[key];
				} else {
					value = null;
				}
				return true;
			}
			// A key starting with "_persist_" is accepted on read. A stored value is returned;
			// otherwise value stays null.
			if (key.StartsWith("_persist_")) {
				if (UndocumentedProperties.ContainsKey(key)) {
					value = UndocumentedProperties[key];
				}
				return true;
			}
			// Only a key that matches no typed name, no undocumented keyword and not the
			// "_persist_" prefix reaches this point; the indexer turns it into an
			// ArgumentException.
			return false;
		}

		private bool TrySetValue(string key, object value) {
			// Same normalization as TryGetValue, so reading and writing accept the same key forms.
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			if (_comparer.Compare(key,"applytransformations")==0) {
				// String properties use Convert.ToString, which turns a null value into an empty
				// string rather than storing null.
				ApplyTransformations = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"authscheme")==0) {
				AuthScheme = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"autocache")==0) {
				// Bool properties use Convert.ToBoolean. A bool passes through, the strings "true"
				// and "false" parse in any letter case, null gives false, and other text such as
				// "yes" throws FormatException before the property changes.
				AutoCache = Convert.ToBoolean(value);
				return true;
			}
			if (_comparer.Compare(key,"azuredevopsedition")==0) {
				AzureDevOpsEdition = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"azuredevopsserviceapi")==0) {
				AzureDevOpsServiceAPI = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"azureenvironment")==0) {
				AzureEnvironment = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"azuretenant")==0) {
				AzureTenant = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"browsableschemas")==0) {
				BrowsableSchemas = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"cacheconnection")==0) {
				CacheConnection = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"cachelocation")==0) {
				CacheLocation = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"cachemetadata")==0) {
				CacheMetadata = Convert.ToBoolean(value);
				return true;
			}
			if (_comparer.Compare(key,"cacheprovider")==0) {
				CacheProvider = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"cachetolerance")==0) {
				// Int properties use Convert.ToInt32. "300" becomes 300 and null becomes 0, while
				// non-numeric or out-of-range text throws before the property is touched, so the
				// old value stays in place.
				CacheTolerance = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key,"callbackurl")==0) {
				CallbackURL = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"connectionlifetime")==0) {
				ConnectionLifeTime = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key,"firewallpassword")==0) {
				FirewallPassword = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"firewallport")==0) {
				FirewallPort = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key,"firewallserver")==0) {
				FirewallServer = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"firewalltype")==0) {
				FirewallType = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"firewalluser")==0) {
				FirewallUser = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"initiateoauth")==0) {
				InitiateOAuth = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"location")==0) {
				Location = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"logfile")==0) {
				Logfile = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"logmodules")==0) {
				LogModules = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"maxlogfilecount")==0) {
				MaxLogFileCount = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key,"maxlogfilesize")==0) {
				MaxLogFileSize = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"maxrows")==0) {
				MaxRows = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key,"oauthaccesstoken")==0) {
				OAuthAccessToken = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"oauthclientid")==0) {
				OAuthClientId = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"oauthclientsecret")==0) {
				OAuthClientSecret = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"oauthexpiresin")==0) {
				OAuthExpiresIn = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"oauthrefreshtoken")==0) {
				OAuthRefreshToken = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"oauthsettingslocation")==0) {
				OAuthSettingsLocation = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"oauthtokentimestamp")==0) {
				OAuthTokenTimestamp = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"oauthverifier")==0) {
				OAuthVerifier = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"offline")==0) {
				Offline = Convert.ToBoolean(value);
				return true;
			}
			if (_comparer.Compare(key,"organization")==0) {
				Organization = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"other")==0) {
				Other = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"personalaccesstoken")==0) {
				PersonalAccessToken = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"poolidletimeout")==0) {
				PoolIdleTimeout = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key,"poolmaxsize")==0) {
				PoolMaxSize = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key,"poolminsize")==0) {
				PoolMinSize = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key,"poolwaittime")==0) {
				PoolWaitTime = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key,"projectid")==0) {
				ProjectId = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"proxyauthscheme")==0) {
				ProxyAuthScheme = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"proxyautodetect")==0) {
				ProxyAutoDetect = Convert.ToBoolean(value);
				return true;
			}
			if (_comparer.Compare(key,"proxyexceptions")==0) {
				ProxyExceptions = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"proxypassword")==0) {
				ProxyPassword = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"proxyport")==0) {
				ProxyPort = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key,"proxyserver")==0) {
				ProxyServer = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"proxyssltype")==0) {
				ProxySSLType = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"proxyuser")==0) {
				ProxyUser = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"pseudocolumns")==0) {
				PseudoColumns = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"readonly")==0) {
				Readonly = Convert.ToBoolean(value);
				return true;
			}
			if (_comparer.Compare(key,"rtk")==0) {
				RTK = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"schema")==0) {
				Schema = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"sslservercert")==0) {
				SSLServerCert = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"tables")==0) {
				Tables = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"timeout")==0) {
				Timeout = Convert.ToInt32(value);
				return true;
			}
			if (_comparer.Compare(key,"url")==0) {
				URL = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"useconnectionpooling")==0) {
				UseConnectionPooling = Convert.ToBoolean(value);
				return true;
			}
			if (_comparer.Compare(key,"user")==0) {
				User = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"verbosity")==0) {
				Verbosity = Convert.ToString(value);
				return true;
			}
			if (_comparer.Compare(key,"views")==0) {
				Views = Convert.ToString(value);
				return true;
			}
			// Undocumented values never reach the base store. They are kept only in the dictionary
			// under the normalized lowercase key, and the ConnectionString getter appends them
			// separately.
			if (ProviderUndocumentedPropertyList.Contains(key)) {
				if (UndocumentedProperties.ContainsKey(key)) {
					// A repeated key overwrites the earlier value, so the last assignment wins.
					UndocumentedProperties[key] = Convert.ToString(value);
				} else {
					// Reached only when the key is absent, so Add cannot meet an existing entry.
					UndocumentedProperties.Add(key, Convert.ToString(value));
				}
				return true;
			}
			// A "_persist_" key is not accepted for writing even though TryGetValue accepts it for
			// reading, so the indexer setter throws InvalidKeyword for it.
			return false;
		}


		/// <summary>
		/// Unlike the indexer, Remove does not strip whitespace. Only the spaced display keyword
		/// matches, in any letter case, so "AuthScheme" returns false. Each branch resets the
		/// backing field to the same default Clear uses.
		/// </summary>
		public override bool Remove(string key) {
			// The && short-circuits. When the keyword matches but the base store holds no entry,
			// base.Remove returns false, the field is left alone, and the chain falls through to
			// the final false.
			if (_comparer.Compare(key, "Apply Transformations") == 0 && base.Remove(key)) {
				_ApplyTransformations = "All";
				return true;
			}
			if (_comparer.Compare(key, "Auth Scheme") == 0 && base.Remove(key)) {
				_AuthScheme = "OAuth";
				return true;
			}
			if (_comparer.Compare(key, "Auto Cache") == 0 && base.Remove(key)) {
				_AutoCache = false;
				return true;
			}
			if (_comparer.Compare(key, "Azure Dev Ops Edition") == 0 && base.Remove(key)) {
				_AzureDevOpsEdition = "AzureDevOps Online";
				return true;
			}
			if (_comparer.Compare(key, "Azure Dev Ops Service API") == 0 && base.Remove(key)) {
				_AzureDevOpsServiceAPI = "6.0";
				return true;
			}
			if (_comparer.Compare(key, "Azure Environment") == 0 && base.Remove(key)) {
				_AzureEnvironment = "GLOBAL";
				return true;
			}
			if (_comparer.Compare(key, "Azure Tenant") == 0 && base.Remove(key)) {
				_AzureTenant = "";
				return true;
			}
			if (_comparer.Compare(key, "Browsable Schemas") == 0 && base.Remove(key)) {
				_BrowsableSchemas = "";
				return true;
			}
			if (_comparer.Compare(key, "Cache Connection") == 0 && base.Remove(key)) {
				_CacheConnection = "";
				return true;
			}
			if (_comparer.Compare(key, "Cache Location") == 0 && base.Remove(key)) {
				_CacheLocation = "%APPDATA%\\CData\\AzureDevOps Data Provider";
				return true;
			}
			if (_comparer.Compare(key, "Cache Metadata") == 0 && base.Remove(key)) {
				_CacheMetadata = false;
				return true;
			}
			if (_comparer.Compare(key, "Cache Provider") == 0 && base.Remove(key)) {
				_CacheProvider = "";
				return true;
			}
			if (_comparer.Compare(key, "Cache Tolerance") == 0 && base.Remove(key)) {
				_CacheTolerance = 600;
				return true;
			}
			if (_comparer.Compare(key, "Callback URL") == 0 && base.Remove(key)) {
				_CallbackURL = "";
				return true;
			}
			if (_comparer.Compare(key, "Connection Life Time") == 0 && base.Remove(key)) {
				_ConnectionLifeTime = 0;
				return true;
			}
			if (_comparer.Compare(key, "Firewall Password") == 0 && base.Remove(key)) {
				_FirewallPassword = "";
				return true;
			}
			if (_comparer.Compare(key, "Firewall Port") == 0 && base.Remove(key)) {
				_FirewallPort = 0;
				return true;
			}
			if (_comparer.Compare(key, "Firewall Server") == 0 && base.Remove(key)) {
				_FirewallServer = "";
				return true;
			}
			if (_comparer.Compare(key, "Firewall Type") == 0 && base.Remove(key)) {
				_FirewallType = "NONE";
				return true;
			}
			if (_comparer.Compare(key, "Firewall User") == 0 && base.Remove(key)) {
				_FirewallUser = "";
				return true;
			}
			if (_comparer.Compare(key, "Initiate OAuth") == 0 && base.Remove(key)) {
				_InitiateOAuth = "OFF";
				return true;
			}
			if (_comparer.Compare(key, "Location") == 0 && base.Remove(key)) {
				_Location = "%APPDATA%\\CData\\AzureDevOps Data Provider\\Schema";
				return true;
			}
			if (_comparer.Compare(key, "Logfile") == 0 && base.Remove(key)) {
				_Logfile = "";
				return true;
			}
			if (_comparer.Compare(key, "Log Modules") == 0 && base.Remove(key)) {
				_LogModules = "";
				return true;
			}
			if (_comparer.Compare(key, "Max Log File Count") == 0 && base.Remove(key)) {
				_MaxLogFileCount = -1;
				return true;
			}
			if (_comparer.Compare(key, "Max Log File Size") == 0 && base.Remove(key)) {
				_MaxLogFileSize = "100MB";
				return true;
			}
			if (_comparer.Compare(key, "Max Rows") == 0 && base.Remove(key)) {
				_MaxRows = -1;
				return true;
			}
			if (_comparer.Compare(key, "OAuth Access Token") == 0 && base.Remove(key)) {
				_OAuthAccessToken = "";
				return true;
			}
			if (_comparer.Compare(key, "OAuth Client Id") == 0 && base.Remove(key)) {
				_OAuthClientId = "";
				return true;
			}
			if (_comparer.Compare(key, "OAuth Client Secret") == 0 && base.Remove(key)) {
				_OAuthClientSecret = "";
				return true;
			}
			if (_comparer.Compare(key, "OAuth Expires In") == 0 && base.Remove(key)) {
				_OAuthExpiresIn = "";
				return true;
			}
			if (_comparer.Compare(key, "OAuth Refresh Token") == 0 && base.Remove(key)) {
				_OAuthRefreshToken = "";
				return true;
			}
			if (_comparer.Compare(key, "OAuth Settings Location") == 0 && base.Remove(key)) {
				_OAuthSettingsLocation = "%APPDATA%\\CData\\AzureDevOps Data Provider\\OAuthSettings.txt";
				return true;
			}
			if (_comparer.Compare(key, "OAuth Token Timestamp") == 0 && base.Remove(key)) {
				_OAuthTokenTimestamp = "";
				return true;
			}
			if (_comparer.Compare(key, "OAuth Verifier") == 0 && base.Remove(key)) {
				_OAuthVerifier = "";
				return true;
			}
			if (_comparer.Compare(key, "Offline") == 0 && base.Remove(key)) {
				_Offline = false;
				return true;
			}
			if (_comparer.Compare(key, "Organization") == 0 && base.Remove(key)) {
				_Organization = "";
				return true;
			}
			if (_comparer.Compare(key, "Other") == 0 && base.Remove(key)) {
				_Other = "";
				return true;
			}
			if (_comparer.Compare(key, "Personal Access Token") == 0 && base.Remove(key)) {
				_PersonalAccessToken = "";
				return true;
			}
			if (_comparer.Compare(key, "Pool Idle Timeout") == 0 && base.Remove(key)) {
				_PoolIdleTimeout = 60;
				return true;
			}
			if (_comparer.Compare(key, "Pool Max Size") == 0 && base.Remove(key)) {
				_PoolMaxSize = 100;
				return true;
			}
			if (_comparer.Compare(key, "Pool Min Size") == 0 && base.Remove(key)) {
				_PoolMinSize = 1;
				return true;
			}
			if (_comparer.Compare(key, "Pool Wait Time") == 0 && base.Remove(key)) {
				_PoolWaitTime = 60;
				return true;
			}
			if (_comparer.Compare(key, "Project Id") == 0 && base.Remove(key)) {
				_ProjectId = "";
				return true;
			}
			if (_comparer.Compare(key, "Proxy Auth Scheme") == 0 && base.Remove(key)) {
				_ProxyAuthScheme = "BASIC";
				return true;
			}
			if (_comparer.Compare(key, "Proxy Auto Detect") == 0 && base.Remove(key)) {
				_ProxyAutoDetect = true;
				return true;
			}
			if (_comparer.Compare(key, "Proxy Exceptions") == 0 && base.Remove(key)) {
				_ProxyExceptions = "";
				return true;
			}
			if (_comparer.Compare(key, "Proxy Password") == 0 && base.Remove(key)) {
				_ProxyPassword = "";
				return true;
			}
			if (_comparer.Compare(key, "Proxy Port") == 0 && base.Remove(key)) {
				_ProxyPort = 80;
				return true;
			}
			if (_comparer.Compare(key, "Proxy Server") == 0 && base.Remove(key)) {
				_ProxyServer = "";
				return true;
			}
			if (_comparer.Compare(key, "Proxy SSL Type") == 0 && base.Remove(key)) {
				_ProxySSLType = "AUTO";
				return true;
			}
			if (_comparer.Compare(key, "Proxy User") == 0 && base.Remove(key)) {
				_ProxyUser = "";
				return true;
			}
			if (_comparer.Compare(key, "Pseudo Columns") == 0 && base.Remove(key)) {
				_PseudoColumns = "";
				return true;
			}
			if (_comparer.Compare(key, "Readonly") == 0 && base.Remove(key)) {
				_Readonly = false;
				return true;
			}
			if (_comparer.Compare(key, "RTK") == 0 && base.Remove(key)) {
				_RTK = "";
				return true;
			}
			if (_comparer.Compare(key, "Schema") == 0 && base.Remove(key)) {
				_Schema = "REST";
				return true;
			}
			if (_comparer.Compare(key, "SSL Server Cert") == 0 && base.Remove(key)) {
				_SSLServerCert = "";
				return true;
			}
			if (_comparer.Compare(key, "Tables") == 0 && base.Remove(key)) {
				_Tables = "";
				return true;
			}
			if (_comparer.Compare(key, "Timeout") == 0 && base.Remove(key)) {
				_Timeout = 60;
				return true;
			}
			if (_comparer.Compare(key, "URL") == 0 && base.Remove(key)) {
				_URL = "";
				return true;
			}
			if (_comparer.Compare(key, "Use Connection Pooling") == 0 && base.Remove(key)) {
				_UseConnectionPooling = false;
				return true;
			}
			if (_comparer.Compare(key, "User") == 0 && base.Remove(key)) {
				_User = "";
				return true;
			}
			if (_comparer.Compare(key, "Verbosity") == 0 && base.Remove(key)) {
				_Verbosity = "1";
				return true;
			}
			if (_comparer.Compare(key, "Views") == 0 && base.Remove(key)) {
				_Views = "";
				return true;
			}
			// Undocumented keywords have no branch, so their dictionary values survive a Remove
			// call, and it reports false for them.
			return false;
		}

		/// <summary>
		/// Indicates whether the specified key exists in this AzureDevOpsConnectionStringBuilder instance.
		/// </summary>
		/// <param name="keyword">The key to locate in the AzureDevOpsConnectionStringBuilder.</param>
		public override bool ContainsKey(string keyword) {
			// Recognizes every typed keyword in its compact or spaced form, ignoring case, and
			// answers true whether or not a value was ever set. Unknown keys fall back to
			// base.ContainsKey. Keys with other whitespace, such as a double space, do not match
			// here although the indexer accepts them.
			if (_comparer.Compare(keyword, "ApplyTransformations")==0 || _comparer.Compare(keyword, "Apply Transformations")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "AuthScheme")==0 || _comparer.Compare(keyword, "Auth Scheme")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "AutoCache")==0 || _comparer.Compare(keyword, "Auto Cache")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "AzureDevOpsEdition")==0 || _comparer.Compare(keyword, "Azure Dev Ops Edition")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "AzureDevOpsServiceAPI")==0 || _comparer.Compare(keyword, "Azure Dev Ops Service API")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "AzureEnvironment")==0 || _comparer.Compare(keyword, "Azure Environment")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "AzureTenant")==0 || _comparer.Compare(keyword, "Azure Tenant")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "BrowsableSchemas")==0 || _comparer.Compare(keyword, "Browsable Schemas")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "CacheConnection")==0 || _comparer.Compare(keyword, "Cache Connection")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "CacheLocation")==0 || _comparer.Compare(keyword, "Cache Location")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "CacheMetadata")==0 || _comparer.Compare(keyword, "Cache Metadata")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "CacheProvider")==0 || _comparer.Compare(keyword, "Cache Provider")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "CacheTolerance")==0 || _comparer.Compare(keyword, "Cache Tolerance")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "CallbackURL")==0 || _comparer.Compare(keyword, "Callback URL")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ConnectionLifeTime")==0 || _comparer.Compare(keyword, "Connection Life Time")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "FirewallPassword")==0 || _comparer.Compare(keyword, "Firewall Password")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "FirewallPort")==0 || _comparer.Compare(keyword, "Firewall Port")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "FirewallServer")==0 || _comparer.Compare(keyword, "Firewall Server")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "FirewallType")==0 || _comparer.Compare(keyword, "Firewall Type")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "FirewallUser")==0 || _comparer.Compare(keyword, "Firewall User")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "InitiateOAuth")==0 || _comparer.Compare(keyword, "Initiate OAuth")==0) {
				return true;
			}
			// For single-word keywords both comparisons use the same string, so the second test
			// repeats the first.
			if (_comparer.Compare(keyword, "Location")==0 || _comparer.Compare(keyword, "Location")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Logfile")==0 || _comparer.Compare(keyword, "Logfile")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "LogModules")==0 || _comparer.Compare(keyword, "Log Modules")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "MaxLogFileCount")==0 || _comparer.Compare(keyword, "Max Log File Count")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "MaxLogFileSize")==0 || _comparer.Compare(keyword, "Max Log File Size")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "MaxRows")==0 || _comparer.Compare(keyword, "Max Rows")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "OAuthAccessToken")==0 || _comparer.Compare(keyword, "OAuth Access Token")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "OAuthClientId")==0 || _comparer.Compare(keyword, "OAuth Client Id")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "OAuthClientSecret")==0 || _comparer.Compare(keyword, "OAuth Client Secret")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "OAuthExpiresIn")==0 || _comparer.Compare(keyword, "OAuth Expires In")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "OAuthRefreshToken")==0 || _comparer.Compare(keyword, "OAuth Refresh Token")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "OAuthSettingsLocation")==0 || _comparer.Compare(keyword, "OAuth Settings Location")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "OAuthTokenTimestamp")==0 || _comparer.Compare(keyword, "OAuth Token Timestamp")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "OAuthVerifier")==0 || _comparer.Compare(keyword, "OAuth Verifier")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Offline")==0 || _comparer.Compare(keyword, "Offline")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Organization")==0 || _comparer.Compare(keyword, "Organization")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Other")==0 || _comparer.Compare(keyword, "Other")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "PersonalAccessToken")==0 || _comparer.Compare(keyword, "Personal Access Token")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "PoolIdleTimeout")==0 || _comparer.Compare(keyword, "Pool Idle Timeout")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "PoolMaxSize")==0 || _comparer.Compare(keyword, "Pool Max Size")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "PoolMinSize")==0 || _comparer.Compare(keyword, "Pool Min Size")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "PoolWaitTime")==0 || _comparer.Compare(keyword, "Pool Wait Time")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProjectId")==0 || _comparer.Compare(keyword, "Project Id")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyAuthScheme")==0 || _comparer.Compare(keyword, "Proxy Auth Scheme")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyAutoDetect")==0 || _comparer.Compare(keyword, "Proxy Auto Detect")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyExceptions")==0 || _comparer.Compare(keyword, "Proxy Exceptions")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyPassword")==0 || _comparer.Compare(keyword, "Proxy Password")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyPort")==0 || _comparer.Compare(keyword, "Proxy Port")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyServer")==0 || _comparer.Compare(keyword, "Proxy Server")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxySSLType")==0 || _comparer.Compare(keyword, "Proxy SSL Type")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "ProxyUser")==0 || _comparer.Compare(keyword, "Proxy User")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "PseudoColumns")==0 || _comparer.Compare(keyword, "Pseudo Columns")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Readonly")==0 || _comparer.Compare(keyword, "Readonly")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "RTK")==0 || _comparer.Compare(keyword, "RTK")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Schema")==0 || _comparer.Compare(keyword, "Schema")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "SSLServerCert")==0 || _comparer.Compare(keyword, "SSL Server Cert")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Tables")==0 || _comparer.Compare(keyword, "Tables")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Timeout")==0 || _comparer.Compare(keyword, "Timeout")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "URL")==0 || _comparer.Compare(keyword, "URL")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "UseConnectionPooling")==0 || _comparer.Compare(keyword, "Use Connection Pooling")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "User")==0 || _comparer.Compare(keyword, "User")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Verbosity")==0 || _comparer.Compare(keyword, "Verbosity")==0) {
				return true;
			}
			if (_comparer.Compare(keyword, "Views")==0 || _comparer.Compare(keyword, "Views")==0) {
				return true;
			}
			 // Undocumented keywords are held outside the base store, so for them this fallback
			 // reports only what the base store itself contains.
			 return base.ContainsKey(keyword);
		}

		/// <summary>
		/// Builds the exception without throwing it, so each caller writes throw
		/// InvalidKeyword(key); MessageFormatter fills the key into the message.
		/// </summary>
		private Exception InvalidKeyword(string keyword) {
		   return new System.ArgumentException(MessageFormatter.Format("Keyword not supported: '{0}'", new object[] { keyword })); 
		}

		/// <summary>
		/// Helper function for setting values in the AzureDevOpsConnectionStringBuilder.
		/// </summary>
		private void SetValue(string key, object value) {
			// Writes through base[key], which bypasses this class's indexer, so the value does not
			// go back through TrySetValue and the calling property setter does not recurse.
			// Non-null values are stored as strings, such as "True" for a bool or "600" for an
			// int, and null is stored as null.
			base[key] = value == null ? null : Convert.ToString(value);
		}

		/// <summary>
		/// Provides a list of undocumented properties that a user can set.
		/// </summary>
		private static List<string> GetDefaultUndocumentedPropertyList() {
			// Each entry is lowercase with no spaces, the exact form TryGetValue and TrySetValue
			// produce, because the lookups against this list are case-sensitive.
			var keyWords = new List<string> {
				"allowloadlocalinfile",
				"allowlocalinfile",
				"allownormalizebitasbool",
				"allowreadonlycolumnsinupdate",
				"batchsize",
				"booleanasbit",
				"booleancolumnsize",
				"cachecommandtimeout",
				"cachedriver",
				"cacheoptions",
				"cacheschema",
				"cachestatusconnection",
				"cachestatusprovider",
				"cachetransactionsize",
				"charset",
				"checkpromptmode",
				"class",
				"clientculture",
				"connectonopen",
				"connecttimeout",
				"contentbidiformatstr",
				"convertdatetimetogmt",
				"culture",
				"customizedlog",
				"database",
				"datestringformat",
				"datetimestringformat",
				"dbtable",
				"defaultcolumnsize",
				"defaultdecimalprecision",
				"defaultdecimalscale",
				"defaultdomain",
				"defaultlongvarcharcolumnsize",
				"defaulttimestampscale",
				"directquerylimit",
				"disabletelemetry",
				"driver",
				"emptydatevalue",
				"enabledscripttypes",
				"enableforeignkeydetection",
				"enableloosecriteriaevaluation",
				"enablemultipesyncs",
				"enablepowerbicriteriamodifier",
				"encalgo",
				"enciv",
				"enckey",
				"enckeylen",
				"excludeembeddedschemas",
				"executestoredprocforschema",
				"fetchsize",
				"hideconnectionstringinlog",
				"hidecustomerdatainexceptions",
				"hideproperties",
				"identifierquotestring",
				"ignoretypeerrors",
				"ignoretypes",
				"includedualtable",
				"includesynonyms",
				"invariantdecimalstring",
				"jar",
				"jdbcdriverclassname",
				"jdbcurl",
				"limitkeysize",
				"logprefix",
				"mapbiginttovarchar",
				"maptoint",
				"maptolongvarchar",
				"maptowvarchar",
				"maximumcolumnsize",
				"maxkeycolumnsize",
				"maxprecision",
				"maxthreads",
				"metadatabidiformatstr",
				"minimumdatetime",
				"oauthencryptkey",
				"odadriverclass",
				"odajndiname",
				"odapassword",
				"odapropertyconfigid",
				"odaurl",
				"odauser",
				"oemkey",
				"password",
				"pli",
				"preferreddateformats",
				"preloaddatalocation",
				"prompt",
				"providerpermissions",
				"pwd",
				"query",
				"querycache",
				"remarksreporting",
				"replaceinvaliddateswithnull",
				"replaceinvalidtypeswithnull",
				"replicateignoredeletederrors",
				"replicateinterval",
				"replicatestartdate",
				"reportmetadataexceptions",
				"returncatalog",
				"returnschema",
				"returnviewsastables",
				"schemacacheduration",
				"scope",
				"selectmethod",
				"setbigstringtryclob",
				"sslcert",
				"supportaccesslinkedmode",
				"supportenhancedsql",
				"supportnativedatatype",
				"supportscatalogsintabledefinitions",
				"supportsschemasintabledefinitions",
				"testpooledconnection",
				"throwskeynotfound",
				"timestringformat",
				"transactionasbatch",
				"uid",
				"uppercaseidentifiers",
				"usecacheinaccesslinkedmode",
				"useinternalsecurityapi",
				"useragent",
				"userdefinedviews",
				"username",
				"userviewsschemaname",
				"validatestoredprocedureparameters",
			};
			// Returns a new list on each call, so instances do not share one list.
			return new List<string>(keyWords);
		}

		/// <summary>
		/// Indicates which UndocumentedPropertyList the provider has
		/// </summary>
		private List<string> _providerUndocumentedPropertyList;
		/// <summary>
		/// Built lazily from the default list and kept for the instance. Clear leaves it in place
		/// because it holds allowed names, not values.
		/// </summary>
		private List<string> ProviderUndocumentedPropertyList {
			get {
				if (_providerUndocumentedPropertyList == null) {
					_providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
				}
				return _providerUndocumentedPropertyList;
			}
		}
		
		/// <summary>
		/// Values of the undocumented properties that have been set, created on first use.
		/// </summary>
		private Dictionary<string, string> _undocumentedProperties;
		/// <summary>
		/// Internal, so other types in the assembly can read and write undocumented values
		/// directly. The dictionary is created empty on first access and dropped by Clear, and it
		/// compares keys case-sensitively, so entries must use the lowercase, spaceless form that
		/// TrySetValue stores.
		/// </summary>
		internal Dictionary<string, string> UndocumentedProperties {
			get {
				if (_undocumentedProperties == null) {
					_undocumentedProperties = new Dictionary<string, string>();
				}
				return _undocumentedProperties;
			}
		}

		/// <summary>
		/// Indicates whether or not to cache the table metadata to a file store.
		/// </summary>
		[DisplayName("Cache Metadata")]
		[Description("This property determines whether or not to cache the table metadata to a file store.")]
		[Category("Caching")]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		public bool CacheMetadata {
			get { 
				return _CacheMetadata;
			}
			set {
				// The indexer reaches this setter through the "cachemetadata" branch of
				// TrySetValue after Convert.ToBoolean, so text values arrive here already
				// converted to bool.
				_CacheMetadata = value;
				SetValue("Cache Metadata", value);
			}
		}
		private bool _CacheMetadata;

		/// <summary>
		/// Specifies the path to the cache when caching to a file.
		/// </summary>
		[DisplayName("Cache Location")]
		[Description("Specifies the path to the cache when caching to a file.")]
		[Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Caching")]
		[DefaultValue("%APPDATA%\\CData\\AzureDevOps Data Provider")]
		[RefreshProperties(RefreshProperties.All)]
		public string CacheLocation {
			get { 
				return _CacheLocation;
			}
			set {
				// Stored verbatim; relative paths and %APPDATA% stay unresolved in the builder.
				_CacheLocation = value;
				SetValue("Cache Location", value);
			}
		}
		private string _CacheLocation;

		/// <summary>
		/// The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.
		/// </summary>
		[DisplayName("Cache Connection")]
		[Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
		[Category("Caching")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string CacheConnection {
			get { 
				return _CacheConnection;
			}
			set {
				// Kept as one string even though it is a connection string itself; how its
				// embedded separators are written into the outer string is up to
				// ConnectionStringWriter.
				_CacheConnection = value;
				SetValue("Cache Connection", value);
			}
		}
		private string _CacheConnection;

		/// <summary>
		/// The name of the provider to be used to cache data.
		/// </summary>
		[DisplayName("Cache Provider")]
		[Description("The name of the provider to be used to cache data.")]
		[Category("Caching")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string CacheProvider {
			get { 
				return _CacheProvider;
			}
			set {
				_CacheProvider = value;
				SetValue("Cache Provider", value);
			}
		}
		private string _CacheProvider;

		/// <summary>
		/// The tolerance for stale data in the cache specified in seconds when using AutoCache .
		/// </summary>
		[DisplayName("Cache Tolerance")]
		[Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
		[Category("Caching")]
		[DefaultValue(600)]
		[RefreshProperties(RefreshProperties.All)]
		public int CacheTolerance {
			get { 
				return _CacheTolerance;
			}
			set {
				// Any int is accepted, including zero and negative values; the builder does no
				// range check.
				_CacheTolerance = value;
				SetValue("Cache Tolerance", value);
			}
		}
		private int _CacheTolerance;

		/// <summary>
		/// The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.
		/// </summary>
		[DisplayName("Callback URL")]
		[Description("The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.")]
		[Category("OAuth")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string CallbackURL {
			get { 
				return _CallbackURL;
			}
			set {
				_CallbackURL = value;
				SetValue("Callback URL", value);
			}
		}
		private string _CallbackURL;

		/// <summary>
		/// The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.
		/// </summary>
		[DisplayName("Connection Life Time")]
		[Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
		[Category("")]
		[DefaultValue(0)]
		[RefreshProperties(RefreshProperties.All)]
		public int ConnectionLifeTime {
			get { 
				return _ConnectionLifeTime;
			}
			set {
				// Any int is stored as given; 0 is the default that Clear and Remove restore.
				_ConnectionLifeTime = value;
				SetValue("Connection Life Time", value);
			}
		}
		private int _ConnectionLifeTime;

		/// <summary>
		/// A password used to authenticate to a proxy-based firewall.
		/// </summary>
		[DisplayName("Firewall Password")]
		[Description("A password used to authenticate to a proxy-based firewall.")]
		[Category("Firewall")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
    	[PasswordPropertyText(true)]
		public string FirewallPassword {
			get { 
				return _FirewallPassword;
			}
			set {
				// PasswordPropertyText only changes how a designer shows the value. The text is
				// still mirrored into the base store and emitted by the ConnectionString getter
				// like any other setting.
				_FirewallPassword = value;
				SetValue("Firewall Password", value);
			}
		}
		private string _FirewallPassword;

		/// <summary>
		/// The TCP port for a proxy-based firewall.
		/// </summary>
		[DisplayName("Firewall Port")]
		[Description("The TCP port for a proxy-based firewall.")]
		[Category("Firewall")]
		[DefaultValue(0)]
		[RefreshProperties(RefreshProperties.All)]
		public int FirewallPort {
			get { 
				return _FirewallPort;
			}
			set {
				// Because this is an int, the indexer accepts "1080" but throws FormatException
				// for text such as "1080a" before this setter runs.
				_FirewallPort = value;
				SetValue("Firewall Port", value);
			}
		}
		private int _FirewallPort;

		/// <summary>
		/// The name or IP address of a proxy-based firewall.
		/// </summary>
		[DisplayName("Firewall Server")]
		[Description("The name or IP address of a proxy-based firewall.")]
		[Category("Firewall")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string FirewallServer {
			get { 
				return _FirewallServer;
			}
			set {
				_FirewallServer = value;
				SetValue("Firewall Server", value);
			}
		}
		private string _FirewallServer;

		/// <summary>
		/// The protocol used by a proxy-based firewall.
		/// </summary>
		[CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
		[DisplayName("Firewall Type")]
		[Description("The protocol used by a proxy-based firewall.")]
		[Category("Firewall")]
		[TypeConverter(typeof(AzureDevOpsConnectionStringBuilderConverter))]
		[DefaultValue("NONE")]
		[RefreshProperties(RefreshProperties.All)]
		public string FirewallType {
			get { 
				return _FirewallType;
			}
			set {
				// Case is kept as given; nothing here folds "socks5" to the uppercase candidate
				// value.
				_FirewallType = value;
				SetValue("Firewall Type", value);
			}
		}
		private string _FirewallType;

		/// <summary>
		/// The user name to use to authenticate with a proxy-based firewall.
		/// </summary>
		[DisplayName("Firewall User")]
		[Description("The user name to use to authenticate with a proxy-based firewall.")]
		[Category("Firewall")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string FirewallUser {
			get { 
				return _FirewallUser;
			}
			set {
				_FirewallUser = value;
				SetValue("Firewall User", value);
			}
		}
		private string _FirewallUser;

		/// <summary>
		/// Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.
		/// </summary>
		[CandidateValue("OFF,GETANDREFRESH,REFRESH")]
		[DisplayName("Initiate OAuth")]
		[Description("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
		[Category("OAuth")]
		[DefaultValue("OFF")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(AzureDevOpsConnectionStringBuilderConverter))]
		public string InitiateOAuth {
			get { 
				return _InitiateOAuth;
			}
			set {
				// Any string is stored. The CandidateValue list of OFF, GETANDREFRESH and REFRESH
				// is not consulted by the setter.
				_InitiateOAuth = value;
				SetValue("Initiate OAuth", value);
			}
		}
		private string _InitiateOAuth;

		/// <summary>
		/// A path to the directory that contains the schema files defining tables, views, and stored procedures.
		/// </summary>
		[DisplayName("Location")]
		[Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
		[Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Schema")]
		[DefaultValue("%APPDATA%\\CData\\AzureDevOps Data Provider\\Schema")]
		[RefreshProperties(RefreshProperties.All)]
		public string Location {
			get { 
				return _Location;
			}
			set {
				_Location = value;
				SetValue("Location", value);
			}
		}
		private string _Location;

		/// <summary>
		/// A filepath which designates the name and location of the log file.
		/// </summary>
		[DisplayName("Logfile")]
		[Description("A filepath which designates the name and location of the log file.")]
		[Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Logging")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string Logfile {
			get { 
				return _Logfile;
			}
			set {
				_Logfile = value;
				SetValue("Logfile", value);
			}
		}
		private string _Logfile;

		/// <summary>
		/// Core modules to be included in the log file.
		/// </summary>
		[DisplayName("Log Modules")]
		[Description("Core modules to be included in the log file.")]
		[Category("Logging")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string LogModules {
			get { 
				return _LogModules;
			}
			set {
				_LogModules = value;
				SetValue("Log Modules", value);
			}
		}
		private string _LogModules;

		/// <summary>
		/// A string specifying the maximum file count of log files.
		/// </summary>
		[DisplayName("Max Log File Count")]
		[Description("A string specifying the maximum file count of log files.")]
		[Category("Logging")]
		[DefaultValue(-1)]
		[RefreshProperties(RefreshProperties.All)]
		public int MaxLogFileCount {
			get { 
				return _MaxLogFileCount;
			}
			set {
				_MaxLogFileCount = value;
				SetValue("Max Log File Count", value);
			}
		}
		private int _MaxLogFileCount;

		/// <summary>
		/// A string specifying the maximum size in bytes for a log file (for example, 10 MB).
		/// </summary>
		[DisplayName("Max Log File Size")]
		[Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
		[Category("Logging")]
		[DefaultValue("100MB")]
		[RefreshProperties(RefreshProperties.All)]
		public string MaxLogFileSize {
			get { 
				return _MaxLogFileSize;
			}
			set {
				// A string, so a value such as "10MB" is kept exactly as written; the builder does
				// no size parsing.
				_MaxLogFileSize = value;
				SetValue("Max Log File Size", value);
			}
		}
		private string _MaxLogFileSize;

		/// <summary>
		/// Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.
		/// </summary>
		[DisplayName("Max Rows")]
		[Description("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
		[Category("")]
		[DefaultValue(-1)]
		[RefreshProperties(RefreshProperties.All)]
		public int MaxRows {
			get { 
				return _MaxRows;
			}
			set {
				_MaxRows = value;
				SetValue("Max Rows", value);
			}
		}
		private int _MaxRows;

		/// <summary>
		/// The access token for connecting using OAuth.
		/// </summary>
		[DisplayName("OAuth Access Token")]
		[Description("The access token for connecting using OAuth.")]
		[Category("OAuth")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[MyBrowsable]
		public string OAuthAccessToken {
			get { 
				return _OAuthAccessToken;
			}
			set {
				// Token values are plain strings mirrored into the base store, so they appear in
				// the ConnectionString output once set.
				_OAuthAccessToken = value;
				SetValue("OAuth Access Token", value);
			}
		}
		private string _OAuthAccessToken;

		/// <summary>
		/// The client Id assigned when you register your application with an OAuth authorization server.
		/// </summary>
		[DisplayName("OAuth Client Id")]
		[Description("The client Id assigned when you register your application with an OAuth authorization server.")]
		[Category("OAuth")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthClientId {
			get { 
				return _OAuthClientId;
			}
			set {
				_OAuthClientId = value;
				SetValue("OAuth Client Id", value);
			}
		}
		private string _OAuthClientId;

		/// <summary>
		/// The client secret assigned when you register your application with an OAuth authorization server.
		/// </summary>
		[DisplayName("OAuth Client Secret")]
		[Description("The client secret assigned when you register your application with an OAuth authorization server.")]
		[Category("OAuth")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthClientSecret {
			get { 
				return _OAuthClientSecret;
			}
			set {
				_OAuthClientSecret = value;
				SetValue("OAuth Client Secret", value);
			}
		}
		private string _OAuthClientSecret;

		/// <summary>
		/// The lifetime in seconds of the OAuth AccessToken.
		/// </summary>
		[DisplayName("OAuth Expires In")]
		[Description("The lifetime in seconds of the OAuth AccessToken.")]
		[Category("OAuth")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthExpiresIn {
			get { 
				return _OAuthExpiresIn;
			}
			set {
				// Held as a string even though it describes seconds, so the indexer stores any
				// text without numeric conversion.
				_OAuthExpiresIn = value;
				SetValue("OAuth Expires In", value);
			}
		}
		private string _OAuthExpiresIn;

		/// <summary>
		/// The OAuth refresh token for the corresponding OAuth access token.
		/// </summary>
		[DisplayName("OAuth Refresh Token")]
		[Description("The OAuth refresh token for the corresponding OAuth access token.")]
		[Category("OAuth")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthRefreshToken {
			get { 
				return _OAuthRefreshToken;
			}
			set {
				_OAuthRefreshToken = value;
				SetValue("OAuth Refresh Token", value);
			}
		}
		private string _OAuthRefreshToken;

		/// <summary>
		/// The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.
		/// </summary>
		[DisplayName("OAuth Settings Location")]
		[Description("The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.")]
		[Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("OAuth")]
		[DefaultValue("%APPDATA%\\CData\\AzureDevOps Data Provider\\OAuthSettings.txt")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthSettingsLocation {
			get { 
				return _OAuthSettingsLocation;
			}
			set {
				_OAuthSettingsLocation = value;
				SetValue("OAuth Settings Location", value);
			}
		}
		private string _OAuthSettingsLocation;

		/// <summary>
		/// The Unix epoch timestamp in milliseconds when the current Access Token was created.
		/// </summary>
		[DisplayName("OAuth Token Timestamp")]
		[Description("The Unix epoch timestamp in milliseconds when the current Access Token was created.")]
		[Category("OAuth")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthTokenTimestamp {
			get { 
				return _OAuthTokenTimestamp;
			}
			set {
				// Also a string; the builder does no numeric or date parsing of the timestamp.
				_OAuthTokenTimestamp = value;
				SetValue("OAuth Token Timestamp", value);
			}
		}
		private string _OAuthTokenTimestamp;

		/// <summary>
		/// The verifier code returned from the OAuth authorization URL.
		/// </summary>
		[DisplayName("OAuth Verifier")]
		[Description("The verifier code returned from the OAuth authorization URL.")]
		[Category("OAuth")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthVerifier {
			get { 
				return _OAuthVerifier;
			}
			set {
				_OAuthVerifier = value;
				SetValue("OAuth Verifier", value);
			}
		}
		private string _OAuthVerifier;

		/// <summary>
		/// Use offline mode to get the data from the cache instead of the live source.
		/// </summary>
		[DisplayName("Offline")]
		[Description("Use offline mode to get the data from the cache instead of the live source.")]
		[Category("Caching")]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		public bool Offline {
			get { 
				return _Offline;
			}
			set {
				_Offline = value;
				SetValue("Offline", value);
			}
		}
		private bool _Offline;

		/// <summary>
		/// The name of the Organization or Collection depending upon AzureDevOpsEdition value.
		/// </summary>
		[DisplayName("Organization")]
		[Description("The name of the Organization or Collection depending upon AzureDevOpsEdition value.")]
		[Category("Authentication")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[MyBrowsable]
		public string Organization {
			get { 
				return _Organization;
			}
			set {
				_Organization = value;
				SetValue("Organization", value);
			}
		}
		private string _Organization;

		/// <summary>
		/// These hidden properties are used only in specific use cases.
		/// </summary>
		[DisplayName("Other")]
		[Description("These hidden properties are used only in specific use cases.")]
		[Category("")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string Other {
			get { 
				return _Other;
			}
			set {
				// Stored as one string; the builder does not split it into further keywords.
				_Other = value;
				SetValue("Other", value);
			}
		}
		private string _Other;

		/// <summary>
		/// The personal access token used for accessing the data in your organization.
		/// </summary>
		[DisplayName("Personal Access Token")]
		[Description("The personal access token used for accessing the data in your organization.")]
		[Category("Authentication")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[MyBrowsable]
		public string PersonalAccessToken {
			get { 
				return _PersonalAccessToken;
			}
			set {
				_PersonalAccessToken = value;
				SetValue("Personal Access Token", value);
			}
		}
		private string _PersonalAccessToken;

		/// <summary>
		/// The allowed idle time for a connection before it is closed.
		/// </summary>
		[DisplayName("Pool Idle Timeout")]
		[Description("The allowed idle time for a connection before it is closed.")]
		[Category("")]
		[DefaultValue(60)]
		[RefreshProperties(RefreshProperties.All)]
		public int PoolIdleTimeout {
			get { 
				return _PoolIdleTimeout;
			}
			set {
				_PoolIdleTimeout = value;
				SetValue("Pool Idle Timeout", value);
			}
		}
		private int _PoolIdleTimeout;

		/// <summary>
		/// The maximum connections in the pool.
		/// </summary>
		[DisplayName("Pool Max Size")]
		[Description("The maximum connections in the pool.")]
		[Category("")]
		[DefaultValue(100)]
		[RefreshProperties(RefreshProperties.All)]
		public int PoolMaxSize {
			get { 
				return _PoolMaxSize;
			}
			set {
				_PoolMaxSize = value;
				SetValue("Pool Max Size", value);
			}
		}
		private int _PoolMaxSize;

		/// <summary>
		/// The minimum number of connections in the pool.
		/// </summary>
		[DisplayName("Pool Min Size")]
		[Description("The minimum number of connections in the pool.")]
		[Category("")]
		[DefaultValue(1)]
		[RefreshProperties(RefreshProperties.All)]
		public int PoolMinSize {
			get { 
				return _PoolMinSize;
			}
			set {
				// Pool settings are independent ints. The builder does not check that PoolMinSize
				// stays at or below PoolMaxSize, so a minimum of 5 with a maximum of 2 is kept as
				// given.
				_PoolMinSize = value;
				SetValue("Pool Min Size", value);
			}
		}
		private int _PoolMinSize;

		/// <summary>
		/// The max seconds to wait for an available connection.
		/// </summary>
		[DisplayName("Pool Wait Time")]
		[Description("The max seconds to wait for an available connection.")]
		[Category("")]
		[DefaultValue(60)]
		[RefreshProperties(RefreshProperties.All)]
		public int PoolWaitTime {
			get { 
				return _PoolWaitTime;
			}
			set {
				_PoolWaitTime = value;
				SetValue("Pool Wait Time", value);
			}
		}
		private int _PoolWaitTime;

		/// <summary>
		/// The unique identifier (id) associated with your Organization's Project.
		/// </summary>
		[DisplayName("Project Id")]
		[Description("The unique identifier (id) associated with your Organization's Project.")]
		[Category("Authentication")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProjectId {
			get { 
				return _ProjectId;
			}
			set {
				_ProjectId = value;
				SetValue("Project Id", value);
			}
		}
		private string _ProjectId;

		/// <summary>
		/// The authentication type to use to authenticate to the ProxyServer proxy.
		/// </summary>
		[CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
		[DisplayName("Proxy Auth Scheme")]
		[Description("The authentication type to use to authenticate to the ProxyServer proxy.")]
		[Category("Proxy")]
		[TypeConverter(typeof(AzureDevOpsConnectionStringBuilderConverter))]
		[DefaultValue("BASIC")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyAuthScheme {
			get { 
				return _ProxyAuthScheme;
			}
			set {
				_ProxyAuthScheme = value;
				SetValue("Proxy Auth Scheme", value);
			}
		}
		private string _ProxyAuthScheme;

		/// <summary>
		/// This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.
		/// </summary>
		[DisplayName("Proxy Auto Detect")]
		[Description("This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
		[Category("Proxy")]
		[DefaultValue(true)]
		[RefreshProperties(RefreshProperties.All)]
		public bool ProxyAutoDetect {
			get { 
				return _ProxyAutoDetect;
			}
			set {
				// The only bool whose default is true. Clear and Remove both restore true, so
				// removing "Proxy Auto Detect" sets the field back to true rather than false.
				_ProxyAutoDetect = value;
				SetValue("Proxy Auto Detect", value);
			}
		}
		private bool _ProxyAutoDetect;

		/// <summary>
		/// A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .
		/// </summary>
		[DisplayName("Proxy Exceptions")]
		[Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
		[Category("Proxy")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyExceptions {
			get { 
				return _ProxyExceptions;
			}
			set {
				_ProxyExceptions = value;
				SetValue("Proxy Exceptions", value);
			}
		}
		private string _ProxyExceptions;

		/// <summary>
		/// A password to be used to authenticate to the ProxyServer proxy.
		/// </summary>
		[DisplayName("Proxy Password")]
		[Description("A password to be used to authenticate to the ProxyServer proxy.")]
		[Category("Proxy")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
    	[PasswordPropertyText(true)]
		public string ProxyPassword {
			get { 
				return _ProxyPassword;
			}
			set {
				_ProxyPassword = value;
				SetValue("Proxy Password", value);
			}
		}
		private string _ProxyPassword;

		/// <summary>
		/// The TCP port the ProxyServer proxy is running on.
		/// </summary>
		[DisplayName("Proxy Port")]
		[Description("The TCP port the ProxyServer proxy is running on.")]
		[Category("Proxy")]
		[DefaultValue(80)]
		[RefreshProperties(RefreshProperties.All)]
		public int ProxyPort {
			get { 
				return _ProxyPort;
			}
			set {
				// Default 80 comes from Clear. There is no port-range check, so 0 or 70000 is
				// stored as given.
				_ProxyPort = value;
				SetValue("Proxy Port", value);
			}
		}
		private int _ProxyPort;

		/// <summary>
		/// The hostname or IP address of a proxy to route HTTP traffic through.
		/// </summary>
		[DisplayName("Proxy Server")]
		[Description("The hostname or IP address of a proxy to route HTTP traffic through.")]
		[Category("Proxy")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyServer {
			get { 
				return _ProxyServer;
			}
			set {
				_ProxyServer = value;
				SetValue("Proxy Server", value);
			}
		}
		private string _ProxyServer;

		/// <summary>
		/// The SSL type to use when connecting to the ProxyServer proxy.
		/// </summary>
		[CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
		[DisplayName("Proxy SSL Type")]
		[Description("The SSL type to use when connecting to the ProxyServer proxy.")]
		[Category("Proxy")]
		[TypeConverter(typeof(AzureDevOpsConnectionStringBuilderConverter))]
		[DefaultValue("AUTO")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxySSLType {
			get { 
				return _ProxySSLType;
			}
			set {
				// Any string is stored; the AUTO, ALWAYS, NEVER and TUNNEL candidates are not
				// enforced here.
				_ProxySSLType = value;
				SetValue("Proxy SSL Type", value);
			}
		}
		private string _ProxySSLType;

		/// <summary>
		/// A user name to be used to authenticate to the ProxyServer proxy.
		/// </summary>
		[DisplayName("Proxy User")]
		[Description("A user name to be used to authenticate to the ProxyServer proxy.")]
		[Category("Proxy")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyUser {
			get { 
				return _ProxyUser;
			}
			set {
				_ProxyUser = value;
				SetValue("Proxy User", value);
			}
		}
		private string _ProxyUser;

		/// <summary>
		/// This property indicates whether or not to include pseudo columns as columns to the table.
		/// </summary>
		[DisplayName("Pseudo Columns")]
		[Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
		[Category("")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string PseudoColumns {
			get { 
				return _PseudoColumns;
			}
			set {
				_PseudoColumns = value;
				SetValue("Pseudo Columns", value);
			}
		}
		private string _PseudoColumns;

		/// <summary>
		/// You can use this property to enforce read-only access to Azure DevOps from the provider.
		/// </summary>
		[DisplayName("Readonly")]
		[Description("You can use this property to enforce read-only access to Azure DevOps from the provider.")]
		[Category("")]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		public bool Readonly {
			get { 
				return _Readonly;
			}
			set {
				_Readonly = value;
				SetValue("Readonly", value);
			}
		}
		private bool _Readonly;

		/// <summary>
		/// The runtime key used for licensing.
		/// </summary>
		[DisplayName("RTK")]
		[Description("The runtime key used for licensing.")]
		[Category("")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string RTK {
			get { 
				return _RTK;
			}
			set {
				_RTK = value;
				SetValue("RTK", value);
			}
		}
		private string _RTK;

		/// <summary>
		/// Specify this property to connect with REST or Analytics services.
		/// </summary>
		[CandidateValue("REST,Analytics")]
		[DisplayName("Schema")]
		[Description("Specify this property to connect with REST or Analytics services.")]
		[Category("Schema")]
		[TypeConverter(typeof(AzureDevOpsConnectionStringBuilderConverter))]
		[DefaultValue("REST")]
		[RefreshProperties(RefreshProperties.All)]
		public string Schema {
			get { 
				return _Schema;
			}
			set {
				// Accepts any text; only the CandidateValue attribute lists REST and Analytics.
				_Schema = value;
				SetValue("Schema", value);
			}
		}
		private string _Schema;

		/// <summary>
		/// The certificate to be accepted from the server when connecting using TLS/SSL.
		/// </summary>
		[DisplayName("SSL Server Cert")]
		[Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
		[Category("SSL")]
		[Editor(typeof(MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string SSLServerCert {
			get { 
				return _SSLServerCert;
			}
			set {
				// The multiline editor allows line breaks, and the text, line breaks included, is
				// stored unchanged in both the field and the base store.
				_SSLServerCert = value;
				SetValue("SSL Server Cert", value);
			}
		}
		private string _SSLServerCert;

		/// <summary>
		/// This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.
		/// </summary>
		[DisplayName("Tables")]
		[Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
		[Category("Schema")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string Tables {
			get { 
				return _Tables;
			}
			set {
				// The comma-separated table list is kept as one string; the builder does not split
				// or validate it.
				_Tables = value;
				SetValue("Tables", value);
			}
		}
		private string _Tables;

		/// <summary>
		/// The value in seconds until the timeout error is thrown, canceling the operation.
		/// </summary>
		[DisplayName("Timeout")]
		[Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
		[Category("")]
		[DefaultValue(60)]
		[RefreshProperties(RefreshProperties.All)]
		public int Timeout {
			get { 
				return _Timeout;
			}
			set {
				// Zero and negative values are stored like any other int.
				_Timeout = value;
				SetValue("Timeout", value);
			}
		}
		private int _Timeout;

		/// <summary>
		/// The Public URL of the AzureDevOps OnPremise Instance. For Example: http://localhost/defaultcollection.
		/// </summary>
		[DisplayName("URL")]
		[Description("The Public URL of the AzureDevOps OnPremise Instance. For Example: http://localhost/defaultcollection.")]
		[Category("Authentication")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string URL {
			get { 
				return _URL;
			}
			set {
				_URL = value;
				SetValue("URL", value);
			}
		}
		private string _URL;

		/// <summary>
		/// This property enables connection pooling.
		/// </summary>
		[DisplayName("Use Connection Pooling")]
		[Description("This property enables connection pooling.")]
		[Category("")]
		[DefaultValue(false)]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseConnectionPooling {
			get { 
				return _UseConnectionPooling;
			}
			set {
				_UseConnectionPooling = value;
				SetValue("Use Connection Pooling", value);
			}
		}
		private bool _UseConnectionPooling;

		/// <summary>
		/// The Azure DevOps user account used to authenticate.
		/// </summary>
		[DisplayName("User")]
		[Description("The Azure DevOps user account used to authenticate.")]
		[Category("Authentication")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[MyBrowsable]
		public string User {
			get { 
				return _User;
			}
			set {
				_User = value;
				SetValue("User", value);
			}
		}
		private string _User;

		/// <summary>
		/// The verbosity level that determines the amount of detail included in the log file.
		/// </summary>
		[DisplayName("Verbosity")]
		[Description("The verbosity level that determines the amount of detail included in the log file.")]
		[Category("Logging")]
		[DefaultValue("1")]
		[RefreshProperties(RefreshProperties.All)]
		public string Verbosity {
			get { 
				return _Verbosity;
			}
			set {
				// A string, so the default is the text "1" rather than a number. A numeric value
				// passed through the indexer is converted with Convert.ToString before it is
				// stored.
				_Verbosity = value;
				SetValue("Verbosity", value);
			}
		}
		private string _Verbosity;

		/// <summary>
		/// Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.
		/// </summary>
		[DisplayName("Views")]
		[Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
		[Category("Schema")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		public string Views {
			get { 
				return _Views;
			}
			set {
				_Views = value;
				// A new setting needs a property like this one plus matching entries in Clear,
				// Keys, TryGetValue, TrySetValue, Remove and ContainsKey. Otherwise it is missing
				// from parsing, serialization or reset.
				SetValue("Views", value);
			}
		}
		private string _Views;
		#endregion Properties
	}
}
