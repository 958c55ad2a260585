/*
 * Builds and reads SharePoint connection strings as a DbConnectionStringBuilder whose settings are
 * exposed as typed properties described by attributes for a property grid. Each property setter
 * stores its value in a private field, then passes it to SetValue under the spaced display key.
 * Each getter returns only that field. The ConnectionString getter writes every base-dictionary
 * key that ShouldSerialize and TryGetValue accept, lowercased, with values as invariant-culture
 * text. It then appends extra pairs from the undocumented-property dictionary for the names in the
 * provider list. The setter rewrites incoming text through ConnectionStringParser and
 * ConnectionStringWriter before the base class parses it, and both constructors route through that
 * setter.
 */
using System.Collections.Generic;
using SharePointDataProvider;

namespace System.Data.CData.SharePoint {
	[System.ComponentModel.DefaultProperty("AuthScheme")]
	[System.ComponentModel.TypeConverter(typeof(SharePointConnectionStringBuilderPropertySorter))]
	public partial class SharePointConnectionStringBuilder :  System.Data.Common.DbConnectionStringBuilder
    {
		/// <summary>
		/// Private backing fields, one per typed property. Each setter assigns its field before
		/// calling SetValue, so reading a property returns this field and never re-reads the keyed
		/// entries.
		/// </summary>
		private string _AuthScheme;
		
		private bool _AutoCache;
		
		private string _AzureEnvironment;
		
		private string _AzureTenant;
		
		private string _BrowsableSchemas;
		
		private string _CacheConnection;
		
		private string _CacheLocation;
		
		private bool _CacheMetadata;
		
		private string _CacheProvider;
		
		/// <summary>
		/// Numeric settings are plain int fields, so until something assigns them they hold 0,
		/// whatever the DefaultValue attribute on the matching property says.
		/// </summary>
		private int _CacheTolerance;
		
		private string _CalculatedDataType;
		
		private string _CallbackURL;
		
		private int _ConnectionLifeTime;
		
		private bool _ContinueOnError;
		
		private bool _CreateIDColumns;

        private string _FirewallPassword;
		
		private int _FirewallPort;
		
		private string _FirewallServer;
		
		private string _FirewallType;
		
		private string _FirewallUser;
		
		private string _FolderOption;
		
		private bool _IncludeLookupColumns;
		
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
		
		private string _OAuthAccessToken;
		
		private string _OAuthClientId;
		
		private string _OAuthClientSecret;
		
		private string _OAuthExpiresIn;
		
		private string _OAuthGrantType;
		
		private string _OAuthJWTCert;
		
		private string _OAuthJWTCertPassword;
		
		private string _OAuthJWTCertSubject;
		
		private string _OAuthJWTCertType;
		
		private string _OAuthJWTIssuer;
		
		private string _OAuthJWTSubject;
		
		private string _OAuthRefreshToken;
		
		private string _OAuthSettingsLocation;
		
		private string _OAuthTokenTimestamp;
		
		private string _OAuthVerifier;
		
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
		
		private string _Schema;
		
		private string _Scope;
		
		private string _SharePointEdition;
		
		private bool _ShowHiddenColumns;
		
		private bool _ShowPredefinedColumns;
		
		private bool _ShowVersionViews;
		
		private string _SSLClientCert;
		
		private string _SSLClientCertPassword;
		
		private string _SSLClientCertSubject;
		
		private string _SSLClientCertType;
		
		private string _SSLServerCert;
		
		private string _SSODomain;
		
		private string _SSOLoginURL;
		
		private string _SSOProperties;
		
		private string _STSURL;
		
		private bool _SupportEnhancedSQL;
		
		private string _Tables;
		
		private int _Timeout;
		
		private string _URL;
		
		private bool _UseConnectionPooling;
		
		private bool _UseDisplayNames;
		
		private bool _UseNTLMV1;
		
		private string _User;
		
		private bool _UseSimpleNames;
		
		private string _Verbosity;
		
		private string _Views;
		
		/// <summary>
		/// Extra name/value pairs outside the typed properties. The ConnectionString getter reaches
		/// them through UndocumentedProperties and looks each one up by its lowercased name.
		/// </summary>
		private Dictionary<string, string> _undocumentedProperties;
		
		/// <summary>
		/// Names consulted, in list order, when appending entries from the dictionary above. A name
		/// whose lowercased form has no dictionary entry is skipped, so the list decides both which
		/// extras are written and their order.
		/// </summary>
		private List<string> _providerUndocumentedPropertyList;
		
		/// <summary>
		/// Chains to the string constructor with an empty string, which takes the IsNullOrEmpty
		/// branch of the ConnectionString setter and never reaches the parser.
		/// </summary>
		public SharePointConnectionStringBuilder() : 
				this("") {
		}
		
		private System.Collections.ObjectModel.ReadOnlyCollection<string> _validKeyWords =null;
		
		/// <summary>
		/// Ordinal, culture-independent comparer that ignores case, so "Auth Scheme" and "AUTH
		/// SCHEME" compare equal wherever it is applied.
		/// </summary>
		private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;
		
		public SharePointConnectionStringBuilder(string connString) {
			// Clear empties the base keyword dictionary first. This.ConnectionString then binds to
			// the property declared in this class, so the argument passes through the rewriting
			// setter rather than straight to the base.
			this.Clear();
			this.ConnectionString = connString;
		}
		
		/// <summary>
		/// This declaration hides the base ConnectionString rather than overriding it, because the
		/// base property is not virtual. Code holding the object as DbConnectionStringBuilder
		/// reaches the base property and bypasses both the lowercasing getter and the rewriting
		/// setter.
		/// </summary>
		public string ConnectionString {
			get {
                ConnectionStringWriter writer = new ConnectionStringWriter();
				string keyName;
				object defVal;
				
				// Keys arrive as stored, for example "Auth Scheme", and become "auth scheme"
				// below. The lookups still match because the base dictionary compares keys
				// case-insensitively.
				foreach (string tempLoopVar_keyName in this.Keys)
                {
					keyName = tempLoopVar_keyName;
					string propertyName = keyName.ToLowerInvariant();
					
					// A key is written only when both ShouldSerialize and TryGetValue succeed for
					// it. The value written is read again through the indexer.
					if (ShouldSerialize(propertyName) && TryGetValue(propertyName, out defVal)) {
						// Null is passed on as null. Any other value becomes text using the
						// invariant culture, so an int 600 is written as "600" and a bool true as
						// "True", whatever the current culture.
						writer.Append(propertyName, this[propertyName] == null ? null : Convert.ToString(this[propertyName], System.Globalization.CultureInfo.InvariantCulture));
					}
					
				}
				
				// Runs after the regular keys, so the extras follow them in the output.
				// ProviderUndocumentedPropertyList and UndocumentedProperties must both return
				// non-null here, or the loop throws.
				foreach (string tempLoopVar_keyName in this.ProviderUndocumentedPropertyList)
                {
					keyName = tempLoopVar_keyName;
					string propertyName = keyName.ToLowerInvariant();
					
					// The lookup uses the lowercased name, so an entry is written only when the
					// dictionary holds it under that form or compares keys without regard to case.
					if (this.UndocumentedProperties.ContainsKey(propertyName)) {
						writer.Append(propertyName, this.UndocumentedProperties[propertyName]);
					}
					
				}

				return writer.Build();
			}
			set {
				// Null or empty text goes straight to the base setter, which leaves the builder
				// with no keyed entries instead of parsing anything.
				if (String.IsNullOrEmpty(value))
                {
					base.ConnectionString = value;
				} else {
					// Non-empty text is read pair by pair and re-emitted by a fresh writer, so the
					// base class parses the writer's output rather than the caller's raw string.
					ConnectionStringParser parser = new ConnectionStringParser(value);
					ConnectionStringWriter writer = new ConnectionStringWriter();
					
					ConnectionProperty tempVar32;
					
					// NextProperty returning null marks the end of the input and stops the loop.
					while (null != (tempVar32 = parser.NextProperty()))
                    {
						writer.Append(tempVar32.Name, tempVar32.Value);
					}
					
					// The base setter replaces all existing entries with the pairs it parses from
					// the rebuilt string.
					base.ConnectionString = writer.Build();
				}
			}
		}

		/// <summary>
		/// AuthScheme is the class's default property for a property grid. Its allowed values come
		/// from the CandidateValue list, and the named TypeConverter is what the grid uses to
		/// convert and offer them. RefreshProperties.All makes the grid re-read every property
		/// after a change.
		/// </summary>
		[System.ComponentModel.DefaultValue("NTLM")]
		[System.ComponentModel.Category("Authentication")]
		[System.ComponentModel.TypeConverter(typeof(SharePointConnectionStringBuilderConverter))]
		[CandidateValue("NTLM,OAuth,Basic,Digest,Forms,None,Negotiate,KERBEROSDELEGATION,AzureMSI,AzureAD,AzureServicePrincipal,OAuthJWT,ADFS,OneLogin,OKTA,PingFederate,SharePointOAuth")]
		[System.ComponentModel.Description("The scheme used for authenticating to SharePoint. For On-Premise instances, accepted entries are NTLM, Basic, Digest, Forms, None, and Negotiate. NTLM is the default. For Sharepoint Online, the accepted entries are OAuth and OAuthJWT.")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DisplayName("Auth Scheme")]
		public string AuthScheme {
			get {
				string value = _AuthScheme;
				return value;
			}
			// The key passed to SetValue is the same text as the DisplayName. The getter reflects
			// only writes to _AuthScheme, such as the last assignment through this setter.
			set {
				_AuthScheme = value;
				SetValue("Auth Scheme", value);
			}
		}
		
		/// <summary>
		/// DefaultValue(false) matches the bool field's initial value, so a designer comparing
		/// against the attribute treats an untouched instance as still at its default.
		/// </summary>
		[System.ComponentModel.Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
		[System.ComponentModel.Category("Caching")]
		[System.ComponentModel.DisplayName("Auto Cache")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue(false)]
		public bool AutoCache {
			get {
				bool value = _AutoCache;
				return value;
			}
			set {
				_AutoCache = value;
				SetValue("Auto Cache", value);
			}
		}
		
		/// <summary>
		/// The field accepts any string as given, and nothing here checks it against the four
		/// candidates, so a value outside the list is stored unchanged.
		/// </summary>
		[System.ComponentModel.DisplayName("Azure Environment")]
		[System.ComponentModel.TypeConverter(typeof(SharePointConnectionStringBuilderConverter))]
		[CandidateValue("GLOBAL,CHINA,GERMANY,USGOVT")]
		[System.ComponentModel.Description("The Azure Environment to use when establishing a connection.")]
		[System.ComponentModel.Category("Azure Authentication")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue("GLOBAL")]
		public string AzureEnvironment {
			get {
				string value = _AzureEnvironment;
				return value;
			}
			set {
				_AzureEnvironment = value;
				SetValue("Azure Environment", value);
			}
		}
		
		/// <summary>
		/// Only this property carries MyBrowsable among its neighbours. Its empty-string
		/// DefaultValue differs from the field's initial null, so a fresh instance reads null until
		/// the property is set.
		/// </summary>
		[System.ComponentModel.DisplayName("Azure Tenant")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[MyBrowsable]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Description("The Microsoft Online tenant being used to access data. If not specified, your default tentant will be used.")]
		[System.ComponentModel.Category("Azure Authentication")]
		public string AzureTenant {
			get {
				string value = _AzureTenant;
				return value;
			}
			set {
				_AzureTenant = value;
				SetValue("Azure Tenant", value);
			}
		}
		
		/// <summary>
		/// The comma-separated schema list is held as one unsplit string.
		/// </summary>
		[System.ComponentModel.Category("Schema")]
		[System.ComponentModel.DisplayName("Browsable Schemas")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
		public string BrowsableSchemas {
			get {
				string value = _BrowsableSchemas;
				return value;
			}
			set {
				_BrowsableSchemas = value;
				SetValue("Browsable Schemas", value);
			}
		}
		
		/// <summary>
		/// Works together with CacheProvider, but the two are independent string fields, and
		/// neither setter requires the other to be set.
		/// </summary>
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Category("Caching")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
		[System.ComponentModel.DisplayName("Cache Connection")]
		public string CacheConnection {
			get {
				string value = _CacheConnection;
				return value;
			}
			set {
				_CacheConnection = value;
				SetValue("Cache Connection", value);
			}
		}
		
		/// <summary>
		/// The DefaultValue keeps the %APPDATA% token literally, and this code does not expand it.
		/// FolderSelector is the grid editor offered for choosing the folder.
		/// </summary>
		[System.ComponentModel.DisplayName("Cache Location")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Editor(typeof(FolderSelector),typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.Category("Caching")]
		[System.ComponentModel.Description("Specifies the path to the cache when caching to a file.")]
		[System.ComponentModel.DefaultValue("%APPDATA%\\CData\\SharePoint Data Provider")]
		public string CacheLocation {
			get {
				string value = _CacheLocation;
				return value;
			}
			set {
				_CacheLocation = value;
				SetValue("Cache Location", value);
			}
		}
		
		/// <summary>
		/// The property grid lists this under Caching together with AutoCache and CacheTolerance.
		/// </summary>
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Description("This property determines whether or not to cache the table metadata to a file store.")]
		[System.ComponentModel.DisplayName("Cache Metadata")]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Category("Caching")]
		public bool CacheMetadata {
			get {
				bool value = _CacheMetadata;
				return value;
			}
			set {
				_CacheMetadata = value;
				SetValue("Cache Metadata", value);
			}
		}
		
		/// <summary>
		/// Stored as the provider name text, with no lookup or validation at assignment.
		/// </summary>
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.DisplayName("Cache Provider")]
		[System.ComponentModel.Category("Caching")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Description("The name of the provider to be used to cache data.")]
		public string CacheProvider {
			get {
				string value = _CacheProvider;
				return value;
			}
			set {
				_CacheProvider = value;
				SetValue("Cache Provider", value);
			}
		}
		
		/// <summary>
		/// The value is in seconds. DefaultValue(600) only informs designers, so the int field
		/// stays 0 until it is assigned.
		/// </summary>
		[System.ComponentModel.DefaultValue(600)]
		[System.ComponentModel.Category("Caching")]
		[System.ComponentModel.DisplayName("Cache Tolerance")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
		public int CacheTolerance {
			get {
				int value = _CacheTolerance;
				return value;
			}
			set {
				_CacheTolerance = value;
				SetValue("Cache Tolerance", value);
			}
		}
		
		/// <summary>
		/// The empty Category string groups it with the other uncategorised settings. The declared
		/// default "Calculated" is also the first candidate.
		/// </summary>
		[System.ComponentModel.DisplayName("Calculated Data Type")]
		[System.ComponentModel.Category("")]
		[System.ComponentModel.TypeConverter(typeof(SharePointConnectionStringBuilderConverter))]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue("Calculated")]
		[CandidateValue("Calculated,Boolean,Date,DateTime,Double,Integer,String")]
		[System.ComponentModel.Description("The data type to be used for calculated fields.")]
		public string CalculatedDataType {
			get {
				string value = _CalculatedDataType;
				return value;
			}
			set {
				_CalculatedDataType = value;
				SetValue("Calculated Data Type", value);
			}
		}
		
		/// <summary>
		/// The key "Callback URL" keeps URL upper-case, but the base dictionary matches keys
		/// without regard to case, so the lowercased output key still finds it.
		/// </summary>
		[System.ComponentModel.Description("The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your Add-In settings.")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.DisplayName("Callback URL")]
		[System.ComponentModel.Category("OAuth")]
		public string CallbackURL {
			get {
				string value = _CallbackURL;
				return value;
			}
			set {
				_CallbackURL = value;
				SetValue("Callback URL", value);
			}
		}
		
		/// <summary>
		/// Zero is both the declared default and the int field's starting value, so an unassigned
		/// instance agrees with the attribute.
		/// </summary>
		[System.ComponentModel.Category("")]
		[System.ComponentModel.DisplayName("Connection Life Time")]
		[System.ComponentModel.DefaultValue(0)]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
		public int ConnectionLifeTime {
			get {
				int value = _ConnectionLifeTime;
				return value;
			}
			set {
				_ConnectionLifeTime = value;
				SetValue("Connection Life Time", value);
			}
		}
		
		/// <summary>
		/// DefaultValue(true) only informs designers and does not assign the field. The bool field
		/// itself starts false until something sets it.
		/// </summary>
		[System.ComponentModel.DisplayName("Continue On Error")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Category("")]
		[System.ComponentModel.Description("Indicates whether or not to continue updating items in a batch after an error.")]
		public bool ContinueOnError {
			get {
				bool value = _ContinueOnError;
				return value;
			}
			set {
				_ContinueOnError = value;
				SetValue("Continue On Error", value);
			}
		}
		
		/// <summary>
		/// Same pattern as ContinueOnError: the true default exists only in the attribute, not in
		/// the field.
		/// </summary>
		[System.ComponentModel.Category("")]
		[System.ComponentModel.DisplayName("Create ID Columns")]
		[System.ComponentModel.Description("Indicates whether or not to create supplemental ID columns for SharePoint columns that use values from information stored in other Lists.")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue(true)]
		public bool CreateIDColumns {
			get {
				bool value = _CreateIDColumns;
				return value;
			}
			set {
				_CreateIDColumns = value;
				SetValue("Create ID Columns", value);
			}
		}
		
		/// <summary>
		/// PasswordPropertyText makes a property grid mask the text on screen. The value itself is
		/// still kept in a string field and handed to SetValue.
		/// </summary>
		[System.ComponentModel.PasswordPropertyText(true)]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Category("Firewall")]
		[System.ComponentModel.Description("A password used to authenticate to a proxy-based firewall.")]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.DisplayName("Firewall Password")]
		public string FirewallPassword {
			get {
				string value = _FirewallPassword;
				return value;
			}
			set {
				_FirewallPassword = value;
				SetValue("Firewall Password", value);
			}
		}
		
		/// <summary>
		/// Port held as an int, with 0 as the declared default. The setter does not check the value
		/// against the 0 to 65535 port range.
		/// </summary>
		[System.ComponentModel.DisplayName("Firewall Port")]
		[System.ComponentModel.Description("The TCP port for a proxy-based firewall.")]
		[System.ComponentModel.DefaultValue(0)]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Category("Firewall")]
		public int FirewallPort {
			get {
				int value = _FirewallPort;
				return value;
			}
			set {
				_FirewallPort = value;
				SetValue("Firewall Port", value);
			}
		}
		
		/// <summary>
		/// Uses the same set-field-then-SetValue pattern as the other Firewall-category strings,
		/// keyed "Firewall Server".
		/// </summary>
		[System.ComponentModel.Category("Firewall")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Description("The name or IP address of a proxy-based firewall.")]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.DisplayName("Firewall Server")]
		public string FirewallServer {
			get {
				string value = _FirewallServer;
				return value;
			}
			set {
				_FirewallServer = value;
				SetValue("Firewall Server", value);
			}
		}
		
		/// <summary>
		/// The declared default "NONE" is itself the first candidate. The stored casing is whatever
		/// the caller passes.
		/// </summary>
		[System.ComponentModel.Category("Firewall")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Description("The protocol used by a proxy-based firewall.")]
		[System.ComponentModel.DefaultValue("NONE")]
		[System.ComponentModel.TypeConverter(typeof(SharePointConnectionStringBuilderConverter))]
		[System.ComponentModel.DisplayName("Firewall Type")]
		[CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
		public string FirewallType {
			get {
				string value = _FirewallType;
				return value;
			}
			set {
				_FirewallType = value;
				SetValue("Firewall Type", value);
			}
		}
		
		[System.ComponentModel.Category("Firewall")]
		[System.ComponentModel.Description("The user name to use to authenticate with a proxy-based firewall.")]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.DisplayName("Firewall User")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		public string FirewallUser {
			get {
				string value = _FirewallUser;
				return value;
			}
			set {
				_FirewallUser = value;
				SetValue("Firewall User", value);
			}
		}
		
		/// <summary>
		/// The candidate list holds three values, and the declared default "RecursiveAll" is one of
		/// them.
		/// </summary>
		[System.ComponentModel.TypeConverter(typeof(SharePointConnectionStringBuilderConverter))]
		[CandidateValue("FilesOnly,FilesAndFolders,RecursiveAll")]
		[System.ComponentModel.Description("An option to determine how to display folders in results. Enter either FilesOnly, FilesAndFolders, Recursive, or RecursiveAll.")]
		[System.ComponentModel.DisplayName("Folder Option")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue("RecursiveAll")]
		[System.ComponentModel.Category("")]
		public string FolderOption {
			get {
				string value = _FolderOption;
				return value;
			}
			set {
				_FolderOption = value;
				SetValue("Folder Option", value);
			}
		}
		
		/// <summary>
		/// A bool with a true declared default, so, as with CreateIDColumns, the field differs from
		/// the attribute until it is assigned.
		/// </summary>
		[System.ComponentModel.Category("")]
		[System.ComponentModel.Description("This option controls whether the driver returns the lookup columns defined on a table.")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.DisplayName("Include Lookup Columns")]
		public bool IncludeLookupColumns {
			get {
				bool value = _IncludeLookupColumns;
				return value;
			}
			set {
				_IncludeLookupColumns = value;
				SetValue("Include Lookup Columns", value);
			}
		}
		
		/// <summary>
		/// Three candidates with "OFF" as the declared default. The converter type is the same one
		/// used by the other candidate-backed strings in this class.
		/// </summary>
		[System.ComponentModel.DefaultValue("OFF")]
		[System.ComponentModel.DisplayName("Initiate OAuth")]
		[CandidateValue("OFF,GETANDREFRESH,REFRESH")]
		[System.ComponentModel.TypeConverter(typeof(SharePointConnectionStringBuilderConverter))]
		[System.ComponentModel.Category("OAuth")]
		[System.ComponentModel.Description("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		public string InitiateOAuth {
			get {
				string value = _InitiateOAuth;
				return value;
			}
			set {
				_InitiateOAuth = value;
				SetValue("Initiate OAuth", value);
			}
		}
		
		/// <summary>
		/// First of the Kerberos-category strings. Like the others, its default is an empty string
		/// in the attribute and null in the field.
		/// </summary>
		[System.ComponentModel.Category("Kerberos")]
		[System.ComponentModel.DisplayName("Kerberos KDC")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Description("The Kerberos Key Distribution Center (KDC) service used to authenticate the user.")]
		public string KerberosKDC {
			get {
				string value = _KerberosKDC;
				return value;
			}
			set {
				_KerberosKDC = value;
				SetValue("Kerberos KDC", value);
			}
		}
		
		/// <summary>
		/// A file path held as text. Unlike Logfile, it declares no FileSelector editor.
		/// </summary>
		[System.ComponentModel.Description("The Keytab file containing your pairs of Kerberos principals and encrypted keys.")]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.DisplayName("Kerberos Keytab File")]
		[System.ComponentModel.Category("Kerberos")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		public string KerberosKeytabFile {
			get {
				string value = _KerberosKeytabFile;
				return value;
			}
			set {
				_KerberosKeytabFile = value;
				SetValue("Kerberos Keytab File", value);
			}
		}
		
		/// <summary>
		/// The realm is stored verbatim under the key "Kerberos Realm".
		/// </summary>
		[System.ComponentModel.Description("The Kerberos Realm used to authenticate the user with.")]
		[System.ComponentModel.Category("Kerberos")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DisplayName("Kerberos Realm")]
		[System.ComponentModel.DefaultValue("")]
		public string KerberosRealm {
			get {
				string value = _KerberosRealm;
				return value;
			}
			set {
				_KerberosRealm = value;
				SetValue("Kerberos Realm", value);
			}
		}
		
		[System.ComponentModel.Category("Kerberos")]
		[System.ComponentModel.DisplayName("Kerberos Service KDC")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Description("The Kerberos KDC of the service.")]
		public string KerberosServiceKDC {
			get {
				string value = _KerberosServiceKDC;
				return value;
			}
			set {
				_KerberosServiceKDC = value;
				SetValue("Kerberos Service KDC", value);
			}
		}
		
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.DisplayName("Kerberos Service Realm")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Category("Kerberos")]
		[System.ComponentModel.Description("The Kerberos realm of the service.")]
		public string KerberosServiceRealm {
			get {
				string value = _KerberosServiceRealm;
				return value;
			}
			set {
				_KerberosServiceRealm = value;
				SetValue("Kerberos Service Realm", value);
			}
		}
		
		[System.ComponentModel.Category("Kerberos")]
		[System.ComponentModel.DisplayName("Kerberos SPN")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Description("The service principal name (SPN) for the Kerberos Domain Controller.")]
		[System.ComponentModel.DefaultValue("")]
		public string KerberosSPN {
			get {
				string value = _KerberosSPN;
				return value;
			}
			set {
				_KerberosSPN = value;
				SetValue("Kerberos SPN", value);
			}
		}
		
		/// <summary>
		/// A full file path stored as plain text, with no editor attribute for browsing.
		/// </summary>
		[System.ComponentModel.Description("The full file path to an MIT Kerberos credential cache file.")]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DisplayName("Kerberos Ticket Cache")]
		[System.ComponentModel.Category("Kerberos")]
		public string KerberosTicketCache {
			get {
				string value = _KerberosTicketCache;
				return value;
			}
			set {
				_KerberosTicketCache = value;
				SetValue("Kerberos Ticket Cache", value);
			}
		}
		
		/// <summary>
		/// Uses FolderSelector like CacheLocation. Its default path is the cache default's folder
		/// with a further Schema segment.
		/// </summary>
		[System.ComponentModel.Editor(typeof(FolderSelector),typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.DefaultValue("%APPDATA%\\CData\\SharePoint Data Provider\\Schema")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
		[System.ComponentModel.Category("Schema")]
		[System.ComponentModel.DisplayName("Location")]
		public string Location {
			get {
				string value = _Location;
				return value;
			}
			set {
				_Location = value;
				SetValue("Location", value);
			}
		}
		
		/// <summary>
		/// Declares FileSelector rather than FolderSelector, since this names a file. The
		/// single-word key "Logfile" is written as "logfile" by the ConnectionString getter.
		/// </summary>
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Editor(typeof(FileSelector),typeof(System.Drawing.Design.UITypeEditor))]
		[System.ComponentModel.DisplayName("Logfile")]
		[System.ComponentModel.Category("Logging")]
		[System.ComponentModel.Description("A filepath which designates the name and location of the log file.")]
		[System.ComponentModel.DefaultValue("")]
		public string Logfile {
			get {
				string value = _Logfile;
				return value;
			}
			set {
				_Logfile = value;
				SetValue("Logfile", value);
			}
		}
		
		/// <summary>
		/// Module names are held as a single string, with no splitting or checking at assignment.
		/// </summary>
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.DisplayName("Log Modules")]
		[System.ComponentModel.Description("Core modules to be included in the log file.")]
		[System.ComponentModel.Category("Logging")]
		public string LogModules {
			get {
				string value = _LogModules;
				return value;
			}
			set {
				_LogModules = value;
				SetValue("Log Modules", value);
			}
		}
		
		/// <summary>
		/// The declared default is -1, while the int field starts at 0. The setter accepts any int,
		/// negative values included.
		/// </summary>
		[System.ComponentModel.DefaultValue(-1)]
		[System.ComponentModel.Description("A string specifying the maximum file count of log files.")]
		[System.ComponentModel.DisplayName("Max Log File Count")]
		[System.ComponentModel.Category("Logging")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		public int MaxLogFileCount {
			get {
				int value = _MaxLogFileCount;
				return value;
			}
			set {
				_MaxLogFileCount = value;
				SetValue("Max Log File Count", value);
			}
		}
		
		/// <summary>
		/// Kept as text such as "100MB" rather than an integer, so no unit parsing or range check
		/// happens at assignment.
		/// </summary>
		[System.ComponentModel.DisplayName("Max Log File Size")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Category("Logging")]
		[System.ComponentModel.DefaultValue("100MB")]
		[System.ComponentModel.Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
		public string MaxLogFileSize {
			get {
				string value = _MaxLogFileSize;
				return value;
			}
			set {
				_MaxLogFileSize = value;
				SetValue("Max Log File Size", value);
			}
		}
		
		/// <summary>
		/// Same -1 declared default as MaxLogFileCount, and the same lack of any bounds check in
		/// the setter.
		/// </summary>
		[System.ComponentModel.DisplayName("Max Rows")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Category("")]
		[System.ComponentModel.DefaultValue(-1)]
		[System.ComponentModel.Description("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
		public int MaxRows {
			get {
				int value = _MaxRows;
				return value;
			}
			set {
				_MaxRows = value;
				SetValue("Max Rows", value);
			}
		}
		
		/// <summary>
		/// Opens the OAuth-category settings. Like them, its default is an empty string in the
		/// attribute and null in the field.
		/// </summary>
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Category("OAuth")]
		[System.ComponentModel.Description("The access token for connecting using OAuth.")]
		[System.ComponentModel.DisplayName("OAuth Access Token")]
		public string OAuthAccessToken {
			get {
				string value = _OAuthAccessToken;
				return value;
			}
			set {
				_OAuthAccessToken = value;
				SetValue("OAuth Access Token", value);
			}
		}
		
		/// <summary>
		/// Stored as given under the key "OAuth Client Id", matching its DisplayName.
		/// </summary>
		[System.ComponentModel.Category("OAuth")]
		[System.ComponentModel.DisplayName("OAuth Client Id")]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Description("The client ID assigned when you register your application with an OAuth authorization server.")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		public string OAuthClientId {
			get {
				string value = _OAuthClientId;
				return value;
			}
			set {
				_OAuthClientId = value;
				SetValue("OAuth Client Id", value);
			}
		}
		
		/// <summary>
		/// Stored as given under the key "OAuth Client Secret".
		/// </summary>
		[System.ComponentModel.DisplayName("OAuth Client Secret")]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Category("OAuth")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Description("The client secret assigned when you register your application with an OAuth authorization server.")]
		public string OAuthClientSecret {
			get {
				string value = _OAuthClientSecret;
				return value;
			}
			set {
				_OAuthClientSecret = value;
				SetValue("OAuth Client Secret", value);
			}
		}
		
		/// <summary>
		/// A number of seconds kept as a string, so assignment performs no numeric conversion or
		/// range check.
		/// </summary>
		[System.ComponentModel.Category("OAuth")]
		[System.ComponentModel.DisplayName("OAuth Expires In")]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Description("The lifetime in seconds of the OAuth AccessToken.")]
		public string OAuthExpiresIn {
			get {
				string value = _OAuthExpiresIn;
				return value;
			}
			set {
				_OAuthExpiresIn = value;
				SetValue("OAuth Expires In", value);
			}
		}
		
		/// <summary>
		/// Five candidate grant types, with "CODE" as the declared default. Like every setter shown
		/// here, this one writes the field and then calls SetValue with the display-name key.
		/// </summary>
		[System.ComponentModel.DefaultValue("CODE")]
		[System.ComponentModel.DisplayName("OAuth Grant Type")]
		[CandidateValue("CODE,PASSWORD,REFRESH,SAML_1,CLIENT")]
		[System.ComponentModel.TypeConverter(typeof(SharePointConnectionStringBuilderConverter))]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[System.ComponentModel.Category("OAuth")]
		[System.ComponentModel.Description("The grant type for the OAuth flow.")]
		public string OAuthGrantType {
			get {
				string value = _OAuthGrantType;
				return value;
			}
			set {
				_OAuthGrantType = value;
				SetValue("OAuth Grant Type", value);
			}
		}
	}
}
