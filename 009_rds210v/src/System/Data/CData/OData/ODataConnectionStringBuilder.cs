using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace System.Data.CData.OData {
	/// <summary>
	/// A strongly typed connection object for OData.
	/// </summary>
	[TypeConverter(typeof(ODataConnectionStringBuilderPropertySorter))]
	[DefaultProperty("URL")]
	public partial class ODataConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder {
		/// <summary>
		/// Each typed property keeps its value in a backing field and also pushes it into the base
		/// dictionary through SetValue, so the two copies must be set together; writing only the
		/// field would leave the connection string unchanged.
		/// </summary>
		private string _AuthKey;
		private string _AuthScheme;
		private string _AuthToken;
		private bool _AutoCache;
		private string _AzureADTenant;
		private string _AzureResource;
		private string _AzureTenant;
		private string _BrowsableSchemas;
		private string _CacheConnection;
		private string _CacheLocation;
		private bool _CacheMetadata;
		private string _CacheProvider;
		private int _CacheTolerance;
		private string _CallbackURL;
		private int _ConnectionLifeTime;
		private bool _ContinueOnError;
		private string _Cookies;
		private string _CustomHeaders;
		private string _CustomUrlParams;
		private string _DataFormat;
		private bool _EnableAtomicBatchOperations;
		private string _FeedURL;
		private string _FirewallPassword;
		private int _FirewallPort;
		private string _FirewallServer;
		private string _FirewallType;
		private string _FirewallUser;
		private bool _IncludeNavigationParentColumns;
		private bool _IncludeReferenceColumn;
		private string _InitiateOAuth;
		private string _KerberosKDC;
		private string _KerberosKeytabFile;
		private string _KerberosRealm;
		private string _KerberosServiceKDC;
		private string _KerberosServiceRealm;
		private string _KerberosSPN;
		private string _KerberosTicketCache;
		private string _Location;
		private string _Logfile;
		private string _LogModules;
		private int _MaxLogFileCount;
		private string _MaxLogFileSize;
		private int _MaxRows;
		private bool _NavigationPropertiesAsViews;
		private string _OAuthAccessToken;
		private string _OAuthAccessTokenSecret;
		private string _OAuthAccessTokenURL;
		private string _OAuthAuthorizationURL;
		private string _OAuthClientId;
		private string _OAuthClientSecret;
		private string _OAuthGrantType;
		private bool _OAuthIncludeCallbackURL;
		private string _OAuthParams;
		private string _OAuthPasswordGrantMode;
		private string _OAuthRefreshToken;
		private string _OAuthRefreshTokenURL;
		private string _OAuthRequestTokenURL;
		private string _OAuthSettingsLocation;
		private string _OAuthVerifier;
		private string _OAuthVersion;
		private string _ODataVersion;
		private bool _Offline;
		private string _Other;
		private int _Pagesize;
		private string _Password;
		private int _PoolIdleTimeout;
		private int _PoolMaxSize;
		private int _PoolMinSize;
		private int _PoolWaitTime;
		private string _ProxyAuthScheme;
		private bool _ProxyAutoDetect;
		private string _ProxyExceptions;
		private string _ProxyPassword;
		private int _ProxyPort;
		private string _ProxyServer;
		private string _ProxySSLType;
		private string _ProxyUser;
		private string _PseudoColumns;
		private bool _Readonly;
		private string _RTK;
		private string _ServerTimeZone;
		private string _SharePointSSODomain;
		private bool _SharePointUseSSO;
		private string _SSLClientCert;
		private string _SSLClientCertPassword;
		private string _SSLClientCertSubject;
		private string _SSLClientCertType;
		private string _SSLServerCert;
		private bool _StoredProceduresAsViews;
		private bool _SupportEnhancedSQL;
		private bool _SupportsExpand;
		private bool _SupportsFormulas;
		private string _Tables;
		private int _Timeout;
		private string _URL;
		private bool _UseClientSidePaging;
		private bool _UseConnectionPooling;
		private bool _UseEtags;
		private string _User;
		private bool _UseSimpleNames;
		private string _Verbosity;
		private string _Views;
		/// <summary>
		/// Holds options that have no typed property on this class, keyed by lower-case name to
		/// match the lowered keys used when the string is built.
		/// </summary>
		private Dictionary<string, string> _undocumentedProperties;
		/// <summary>
		/// Names of undocumented options that are allowed to be written back into the connection
		/// string; its order decides their order in the output.
		/// </summary>
		private List<string> _providerUndocumentedPropertyList;

		/// <summary>
		/// Initializes a new instance of the OdataConnectionStringBuilder class.
		/// </summary>
		public ODataConnectionStringBuilder() : this("") {
		}

		/// <summary>
		/// This list starts as null and is meant to be filled on first use rather than in the
		/// constructor.
		/// </summary>
		private ReadOnlyCollection<string> _validKeyWords = null;
		/// <summary>
		/// Key comparison ignores case with ordinal rules, so "URL", "url" and "Url" name the same
		/// option on every culture.
		/// </summary>
		private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

		/// <summary>
		/// Initializes a new instance of the OdataConnectionStringBuilder class, containing the specified connection string properties.
		/// </summary>
		/// <param name="connString">The string to parse for connection properties.</param>
		public ODataConnectionStringBuilder(string connString) {
			// Clear runs before the connection string is assigned so that no entries left from
			// field initialisation survive into the parsed result.
			Clear();
			this.ConnectionString = connString;
		}

		/// <summary>
		///  Get or Set the ConnectionString for this ConnectionStringBuilder.
		///  This contains the synchronized string of all passed properties in ConnectionStringBuilder..
		/// </summary>
		public string ConnectionString {
			get {
				// The getter rebuilds the text from the live keys every time, so the result
				// reflects every setter called since the last assignment rather than the string
				// originally passed in.
				CallbackSyncroniser cbs = new CallbackSyncroniser();
				
				foreach (string key in Keys) {
					// Keys are lowered with the invariant culture so the lookup and the emitted
					// name do not change with the current thread's culture; a Turkish culture, for
					// example, would lower "I" to a dotless i and miss the key.
					string lowerKey = key.ToLowerInvariant();

					// Keys that ShouldSerialize rejects are left out of the produced string
					// entirely, so a value can be held in the builder yet never appear in the
					// connection text.
					if (!ShouldSerialize(lowerKey))
						continue;

					object value;
					// A key listed in Keys can still fail TryGetValue, and in that case it is
					// skipped rather than written with an empty value.
					if (!TryGetValue(lowerKey, out value))
						continue;

					// Values are converted with the invariant culture so numbers and booleans
					// round-trip the same way on every machine; a null value is passed on as null
					// instead of becoming an empty string.
					cbs.AddArg(lowerKey, this[lowerKey] == null ? null : Convert.ToString(this[lowerKey], System.Globalization.CultureInfo.InvariantCulture));
				}

				// Undocumented properties are appended after the documented ones, and only those
				// named in ProviderUndocumentedPropertyList are written; any other entry in
				// UndocumentedProperties is held but never emitted.
				foreach (string key in ProviderUndocumentedPropertyList) {
					string lowerKey = key.ToLowerInvariant();

					// A listed undocumented name with no stored value is skipped, so listing a
					// name alone adds nothing to the output.
					if (!UndocumentedProperties.ContainsKey(lowerKey))
						continue;

					cbs.AddArg(lowerKey, UndocumentedProperties[lowerKey]);
				}

				// Both loops feed one CallbackSyncroniser, so the final text comes from a single
				// SyncConnectionStrings pass over documented and undocumented keys together.
				return cbs.SyncConnectionStrings();
			}
			set {
				// A null or empty string goes straight to the base class without being parsed,
				// which is how the constructor's default of "" clears the builder.
				if (string.IsNullOrEmpty(value)) {
					base.ConnectionString = value;
					return;
				}

				// The incoming text is parsed by CSBuilder and re-assembled through
				// CallbackSyncroniser before it reaches the base class, so the stored string is
				// the synchronised form, not the exact text the caller passed.
				CSBuilder builder = new CSBuilder(value);
				CallbackSyncroniser cbs = new CallbackSyncroniser();

				CallbackKeyValue entry;
				// GetArg returns null once the input is exhausted; each parsed pair is added in
				// the order it appears in the input.
				while ((entry = builder.GetArg()) != null) {
					cbs.AddArg(entry.Key, entry.Value);
				}

				base.ConnectionString = cbs.SyncConnectionStrings();
			}
		}

		/// <summary>
		/// The authentication secret used to request and obtain the OAuth Access Token.
		/// </summary>
		[
		Category("OAuth"),
		Description("The authentication secret used to request and obtain the OAuth Access Token."),
		DefaultValue(""),
		DisplayName("Auth Key"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string AuthKey {
			// Getters return the backing field, not the base dictionary, so a value set only
			// through the indexer or a parsed string is not seen here unless something else copies
			// it into the field.
			get {
				return _AuthKey;
			}
			set {
				_AuthKey = value;
				// The key passed to SetValue is the display name with spaces, such as "Auth Key",
				// not the property name; a new option must use the same spaced form or it will be
				// stored under a different key.
				SetValue("Auth Key", value);
			}
		}

		/// <summary>
		/// The scheme used for authentication. Accepted entries are NTLM, BASIC, DIGEST, NONE, NEGOTIATE, or SHAREPOINTONLINE.
		/// </summary>
		[
		Category("Authentication"),
		CandidateValue("None,AzureAD,Basic,Digest,Negotiate,NTLM,OAuth,SharePointOnline"),
		Description("The scheme used for authentication. Accepted entries are NTLM, BASIC, DIGEST, NONE, NEGOTIATE, or SHAREPOINTONLINE."),
		DefaultValue("None"),
		DisplayName("Auth Scheme"),
		MyBrowsable,
		RefreshProperties(System.ComponentModel.RefreshProperties.All),
		TypeConverter(typeof(ODataConnectionStringBuilderConverter))
		]
		public string AuthScheme {
			get {
				return _AuthScheme;
			}
			set {
				_AuthScheme = value;
				// The CandidateValue list also offers AzureAD and OAuth, which the summary text
				// does not name; the converter shows the list from the attribute.
				SetValue("Auth Scheme", value);
			}
		}

		/// <summary>
		/// The authentication token used to request and obtain the OAuth Access Token.
		/// </summary>
		[
		Category("OAuth"),
		Description("The authentication token used to request and obtain the OAuth Access Token."),
		DefaultValue(""),
		DisplayName("Auth Token"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string AuthToken {
			get {
				return _AuthToken;
			}
			set {
				_AuthToken = value;
				SetValue("Auth Token", value);
			}
		}

		/// <summary>
		/// Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .
		/// </summary>
		[
		Category("Caching"),
		DefaultValue(false),
		Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider ."),
		DisplayName("Auto Cache"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public bool AutoCache {
			get {
				return _AutoCache;
			}
			set {
				_AutoCache = value;
				// Boolean and integer options are stored as their typed values and only turned
				// into text, in the invariant culture, when the getter builds the connection
				// string.
				SetValue("Auto Cache", value);
			}
		}

		/// <summary>
		/// The Azure Active Directory tenant to authenticate against (only used with Azure AD OAuth).
		/// </summary>
		[
		Category("Azure Authentication"),
		DefaultValue(""),
		Description("The Azure Active Directory tenant to authenticate against (only used with Azure AD OAuth)."),
		DisplayName("Azure AD Tenant"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string AzureADTenant {
			get {
				return _AzureADTenant;
			}
			set {
				_AzureADTenant = value;
				SetValue("Azure AD Tenant", value);
			}
		}

		/// <summary>
		/// The Azure Active resource to authenticate to (used during Azure OAuth exchange).
		/// </summary>
		[
		Category("Azure Authentication"),
		DefaultValue(""),
		Description("The Azure Active resource to authenticate to (used during Azure OAuth exchange)."),
		DisplayName("Azure Resource"),
		MyBrowsable,
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string AzureResource {
			get {
				return _AzureResource;
			}
			set {
				_AzureResource = value;
				SetValue("Azure Resource", value);
			}
		}

		/// <summary>
		/// The Microsoft Online tenant being used to access data. If not specified, your default tentant will be used.
		/// </summary>
		[
		Category("Azure Authentication"),
		DefaultValue(""),
		Description("The Microsoft Online tenant being used to access data. If not specified, your default tentant will be used."),
		DisplayName("Azure Tenant"),
		MyBrowsable,
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string AzureTenant {
			get {
				return _AzureTenant;
			}
			set {
				_AzureTenant = value;
				SetValue("Azure Tenant", value);
			}
		}

		/// <summary>
		/// This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.
		/// </summary>
		[
		Category("Schema"),
		DefaultValue(""),
		Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC."),
		DisplayName("Browsable Schemas"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string BrowsableSchemas {
			get {
				return _BrowsableSchemas;
			}
			set {
				_BrowsableSchemas = value;
				SetValue("Browsable Schemas", value);
			}
		}

		/// <summary>
		/// The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.
		/// </summary>
		[
		Category("Caching"),
		DefaultValue(""),
		Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data."),
		DisplayName("Cache Connection"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string CacheConnection {
			get {
				return _CacheConnection;
			}
			set {
				_CacheConnection = value;
				SetValue("Cache Connection", value);
			}
		}

		/// <summary>
		/// Specifies the path to the cache when caching to a file.
		/// </summary>
		[
		Category("Caching"),
		DefaultValue("%APPDATA%\\CData\\OData Data Provider"),
		Description("Specifies the path to the cache when caching to a file."),
		DisplayName("Cache Location"),
		Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor)),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string CacheLocation {
			get {
				return _CacheLocation;
			}
			set {
				_CacheLocation = value;
				// The default path contains the environment variable %APPDATA% unexpanded; it is
				// held as typed text by this setter.
				SetValue("Cache Location", value);
			}
		}

		/// <summary>
		/// This property determines whether or not to cache the table metadata to a file store.
		/// </summary>
		[
		Category("Caching"),
		DefaultValue(false),
		Description("This property determines whether or not to cache the table metadata to a file store."),
		DisplayName("Cache Metadata"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public bool CacheMetadata {
			get {
				return _CacheMetadata;
			}
			set {
				_CacheMetadata = value;
				SetValue("Cache Metadata", value);
			}
		}

		/// <summary>
		/// The name of the provider to be used to cache data.
		/// </summary>
		[
		Category("Caching"),
		DefaultValue(""),
		Description("The name of the provider to be used to cache data."),
		DisplayName("Cache Provider"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string CacheProvider {
			get {
				return _CacheProvider;
			}
			set {
				_CacheProvider = value;
				SetValue("Cache Provider", value);
			}
		}

		/// <summary>
		/// The tolerance for stale data in the cache specified in seconds when using AutoCache .
		/// </summary>
		[
		Category("Caching"),
		DefaultValue(600),
		Description("The tolerance for stale data in the cache specified in seconds when using AutoCache ."),
		DisplayName("Cache Tolerance"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public int CacheTolerance {
			get {
				return _CacheTolerance;
			}
			set {
				_CacheTolerance = value;
				// Measured in seconds, so the default of 600 allows cached rows up to ten minutes
				// old.
				SetValue("Cache Tolerance", value);
			}
		}

		/// <summary>
		/// The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.
		/// </summary>
		[
		Category("OAuth"),
		DefaultValue(""),
		Description("The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings."),
		DisplayName("Callback URL"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string CallbackURL {
			get {
				return _CallbackURL;
			}
			set {
				_CallbackURL = value;
				SetValue("Callback URL", value);
			}
		}

		/// <summary>
		/// The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.
		/// </summary>
		[
		Category(""),
		DefaultValue(0),
		Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed."),
		DisplayName("Connection Life Time"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public int ConnectionLifeTime {
			get {
				return _ConnectionLifeTime;
			}
			set {
				_ConnectionLifeTime = value;
				// The default of 0 is held and written like any other value.
				SetValue("Connection Life Time", value);
			}
		}

		/// <summary>
		/// Whether or not to continue after encountering an error on a batch request.
		/// </summary>
		[
		Category(""),
		DefaultValue(true),
		Description("Whether or not to continue after encountering an error on a batch request."),
		DisplayName("Continue On Error"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public bool ContinueOnError {
			get {
				return _ContinueOnError;
			}
			set {
				_ContinueOnError = value;
				SetValue("Continue On Error", value);
			}
		}

		/// <summary>
		/// Allows cookies to be manually specified in name=value pairs separated by a semicolon.
		/// </summary>
		[
		Category(""),
		DefaultValue(""),
		Description("Allows cookies to be manually specified in name=value pairs separated by a semicolon."),
		DisplayName("Cookies"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string Cookies {
			get {
				return _Cookies;
			}
			set {
				_Cookies = value;
				SetValue("Cookies", value);
			}
		}

		/// <summary>
		/// Other headers as determined by the user (optional).
		/// </summary>
		[
		Category(""),
		DefaultValue(""),
		Description("Other headers as determined by the user (optional)."),
		DisplayName("Custom Headers"),
		Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor)),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string CustomHeaders {
			get {
				return _CustomHeaders;
			}
			set {
				_CustomHeaders = value;
				SetValue("Custom Headers", value);
			}
		}

		/// <summary>
		/// The custom query string to be included in the request.
		/// </summary>
		[
		Category(""),
		DefaultValue(""),
		Description("The custom query string to be included in the request."),
		DisplayName("Custom Url Params"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string CustomUrlParams {
			get {
				return _CustomUrlParams;
			}
			set {
				_CustomUrlParams = value;
				SetValue("Custom Url Params", value);
			}
		}

		/// <summary>
		/// The data format to retrieve data in. Select either ATOM or JSON.
		/// </summary>
		[
		Category(""),
		CandidateValue("AUTO,ATOM,JSON"),
		DefaultValue("AUTO"),
		Description("The data format to retrieve data in. Select either ATOM or JSON."),
		DisplayName("Data Format"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All),
		TypeConverter(typeof(ODataConnectionStringBuilderConverter))
		]
		public string DataFormat {
			get {
				return _DataFormat;
			}
			set {
				_DataFormat = value;
				SetValue("Data Format", value);
			}
		}

		/// <summary>
		/// Whether or  not the CData ADO.NET Provider for OData should use atomic batch operations.
		/// </summary>
		[
		Category(""),
		DefaultValue(true),
		Description("Whether or  not the CData ADO.NET Provider for OData should use atomic batch operations."),
		DisplayName("Enable Atomic Batch Operations"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public bool EnableAtomicBatchOperations {
			get {
				return _EnableAtomicBatchOperations;
			}
			set {
				_EnableAtomicBatchOperations = value;
				SetValue("Enable Atomic Batch Operations", value);
			}
		}

		/// <summary>
		/// URL to the OData entity set. For example, http://MySite/MyOrganization/EntitySet.
		/// </summary>
		[
		Category("Authentication"),
		DefaultValue(""),
		Description("URL to the OData entity set. For example, http://MySite/MyOrganization/EntitySet."),
		DisplayName("Feed URL"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string FeedURL {
			get {
				return _FeedURL;
			}
			set {
				_FeedURL = value;
				SetValue("Feed URL", value);
			}
		}

		/// <summary>
		/// A password used to authenticate to a proxy-based firewall.
		/// </summary>
		[
		Category("Firewall"),
		DefaultValue(""),
		Description("A password used to authenticate to a proxy-based firewall."),
		DisplayName("Firewall Password"),
		PasswordPropertyText(true),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string FirewallPassword {
			get {
				return _FirewallPassword;
			}
			set {
				_FirewallPassword = value;
				// The firewall password is stored as plain text in the field and in the connection
				// string; PasswordPropertyText only masks it in the settings grid.
				SetValue("Firewall Password", value);
			}
		}

		/// <summary>
		/// The TCP port for a proxy-based firewall.
		/// </summary>
		[
		Category("Firewall"),
		DefaultValue(0),
		Description("The TCP port for a proxy-based firewall."),
		DisplayName("Firewall Port"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public int FirewallPort {
			get {
				return _FirewallPort;
			}
			set {
				_FirewallPort = value;
				// The default of 0 is held and written like any other port number.
				SetValue("Firewall Port", value);
			}
		}

		/// <summary>
		/// The name or IP address of a proxy-based firewall.
		/// </summary>
		[
		Category("Firewall"),
		DefaultValue(""),
		Description("The name or IP address of a proxy-based firewall."),
		DisplayName("Firewall Server"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string FirewallServer {
			get {
				return _FirewallServer;
			}
			set {
				_FirewallServer = value;
				SetValue("Firewall Server", value);
			}
		}

		/// <summary>
		/// The protocol used by a proxy-based firewall.
		/// </summary>
		[
		Category("Firewall"),
		CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5"),
		DefaultValue("NONE"),
		Description("The protocol used by a proxy-based firewall."),
		DisplayName("Firewall Type"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All),
		TypeConverter(typeof(ODataConnectionStringBuilderConverter))
		]
		public string FirewallType {
			get {
				return _FirewallType;
			}
			set {
				_FirewallType = value;
				SetValue("Firewall Type", value);
			}
		}

		/// <summary>
		/// The user name to use to authenticate with a proxy-based firewall.
		/// </summary>
		[
		Category("Firewall"),
		DefaultValue(""),
		Description("The user name to use to authenticate with a proxy-based firewall."),
		DisplayName("Firewall User"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string FirewallUser {
			get {
				return _FirewallUser;
			}
			set {
				_FirewallUser = value;
				SetValue("Firewall User", value);
			}
		}

		/// <summary>
		/// Indicates if navigation parent columns should be included on navigation views.
		/// </summary>
		[
		Category(""),
		DefaultValue(true),
		Description("Indicates if navigation parent columns should be included on navigation views."),
		DisplayName("Include Navigation Parent Columns"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public bool IncludeNavigationParentColumns {
			get {
				return _IncludeNavigationParentColumns;
			}
			set {
				_IncludeNavigationParentColumns = value;
				SetValue("Include Navigation Parent Columns", value);
			}
		}

		/// <summary>
		/// Adds a input only ParentReference column for bulk inserts to properly associate children during a deep insert with the same parent.
		/// </summary>
		[
		Category(""),
		DefaultValue(false),
		Description("Adds a input only ParentReference column for bulk inserts to properly associate children during a deep insert with the same parent."),
		DisplayName("Include Reference Column"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public bool IncludeReferenceColumn {
			get {
				return _IncludeReferenceColumn;
			}
			set {
				_IncludeReferenceColumn = value;
				SetValue("Include Reference Column", value);
			}
		}

		/// <summary>
		/// Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.
		/// </summary>
		[
		Category("OAuth"),
		CandidateValue("OFF,GETANDREFRESH,REFRESH"),
		DefaultValue("OFF"),
		Description("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect."),
		DisplayName("Initiate OAuth"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All),
		TypeConverter(typeof(ODataConnectionStringBuilderConverter))
		]
		public string InitiateOAuth {
			get {
				return _InitiateOAuth;
			}
			set {
				_InitiateOAuth = value;
				SetValue("Initiate OAuth", value);
			}
		}

		/// <summary>
		/// The Kerberos Key Distribution Center (KDC) service used to authenticate the user.
		/// </summary>
		[
		Category("Kerberos"),
		DefaultValue(""),
		Description("The Kerberos Key Distribution Center (KDC) service used to authenticate the user."),
		DisplayName("Kerberos KDC"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string KerberosKDC {
			get {
				return _KerberosKDC;
			}
			set {
				_KerberosKDC = value;
				SetValue("Kerberos KDC", value);
			}
		}

		/// <summary>
		/// The Keytab file containing your pairs of Kerberos principals and encrypted keys.
		/// </summary>
		[
		Category("Kerberos"),
		DefaultValue(""),
		Description("The Keytab file containing your pairs of Kerberos principals and encrypted keys."),
		DisplayName("Kerberos Keytab File"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string KerberosKeytabFile {
			get {
				return _KerberosKeytabFile;
			}
			set {
				_KerberosKeytabFile = value;
				SetValue("Kerberos Keytab File", value);
			}
		}

		/// <summary>
		/// The Kerberos Realm used to authenticate the user with.
		/// </summary>
		[
		Category("Kerberos"),
		DefaultValue(""),
		Description("The Kerberos Realm used to authenticate the user with."),
		DisplayName("Kerberos Realm"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string KerberosRealm {
			get {
				return _KerberosRealm;
			}
			set {
				_KerberosRealm = value;
				SetValue("Kerberos Realm", value);
			}
		}

		/// <summary>
		/// The Kerberos KDC of the service.
		/// </summary>
		[
		Category("Kerberos"),
		DefaultValue(""),
		Description("The Kerberos KDC of the service."),
		DisplayName("Kerberos Service KDC"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string KerberosServiceKDC {
			get {
				return _KerberosServiceKDC;
			}
			set {
				_KerberosServiceKDC = value;
				SetValue("Kerberos Service KDC", value);
			}
		}

		/// <summary>
		/// The Kerberos realm of the service.
		/// </summary>
		[
		Category("Kerberos"),
		DefaultValue(""),
		Description("The Kerberos realm of the service."),
		DisplayName("Kerberos Service Realm"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string KerberosServiceRealm {
			get {
				return _KerberosServiceRealm;
			}
			set {
				_KerberosServiceRealm = value;
				SetValue("Kerberos Service Realm", value);
			}
		}

		/// <summary>
		/// The service principal name (SPN) for the Kerberos Domain Controller.
		/// </summary>
		[
		Category("Kerberos"),
		DefaultValue(""),
		Description("The service principal name (SPN) for the Kerberos Domain Controller."),
		DisplayName("Kerberos SPN"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string KerberosSPN {
			get {
				return _KerberosSPN;
			}
			set {
				_KerberosSPN = value;
				SetValue("Kerberos SPN", value);
			}
		}

		/// <summary>
		/// The full file path to an MIT Kerberos credential cache file.
		/// </summary>
		[
		Category("Kerberos"),
		DefaultValue(""),
		Description("The full file path to an MIT Kerberos credential cache file."),
		DisplayName("Kerberos Ticket Cache"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string KerberosTicketCache {
			get {
				return _KerberosTicketCache;
			}
			set {
				_KerberosTicketCache = value;
				SetValue("Kerberos Ticket Cache", value);
			}
		}

		/// <summary>
		/// A path to the directory that contains the schema files defining tables, views, and stored procedures.
		/// </summary>
		[
		Category("Schema"),
		DefaultValue("%APPDATA%\\CData\\OData Data Provider\\Schema"),
		Description("A path to the directory that contains the schema files defining tables, views, and stored procedures."),
		DisplayName("Location"),
		Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor)),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string Location {
			get {
				return _Location;
			}
			set {
				_Location = value;
				// The default is a folder under %APPDATA% that this setter stores without
				// expanding.
				SetValue("Location", value);
			}
		}

		/// <summary>
		/// A filepath which designates the name and location of the log file.
		/// </summary>
		[
		Category("Logging"),
		DefaultValue(""),
		Description("A filepath which designates the name and location of the log file."),
		DisplayName("Logfile"),
		Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor)),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string Logfile {
			get {
				return _Logfile;
			}
			set {
				_Logfile = value;
				SetValue("Logfile", value);
			}
		}

		/// <summary>
		/// Core modules to be included in the log file.
		/// </summary>
		[
		Category("Logging"),
		DefaultValue(""),
		Description("Core modules to be included in the log file."),
		DisplayName("Log Modules"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string LogModules {
			get {
				return _LogModules;
			}
			set {
				_LogModules = value;
				SetValue("Log Modules", value);
			}
		}

		/// <summary>
		/// A string specifying the maximum file count of log files.
		/// </summary>
		[
		Category("Logging"),
		DefaultValue(-1),
		Description("A string specifying the maximum file count of log files."),
		DisplayName("Max Log File Count"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public int MaxLogFileCount {
			get {
				return _MaxLogFileCount;
			}
			set {
				_MaxLogFileCount = value;
				// The default is -1, a negative count; the setter accepts any integer without
				// range checks.
				SetValue("Max Log File Count", value);
			}
		}

		/// <summary>
		/// A string specifying the maximum size in bytes for a log file (for example, 10 MB).
		/// </summary>
		[
		Category("Logging"),
		DefaultValue("100MB"),
		Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB)."),
		DisplayName("Max Log File Size"),
		RefreshProperties(System.ComponentModel.RefreshProperties.All)
		]
		public string MaxLogFileSize {
			get {
				return _MaxLogFileSize;
			}
			set {
				_MaxLogFileSize = value;
				// Unlike the other size and count options this one is a string, so a value such as
				// "100MB" or "10 MB" is stored as typed text without any unit parsing.
				SetValue("Max Log File Size", value);
			}
		}
	}
}
