#pragma warning disable 1591

namespace System.Data.CData.Excel {
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Data.Common;
	using System.IO;
	using System.ComponentModel;
	
	/// <summary>
	/// A strongly-typed connection string builder for Excel.
	/// </summary>
	[TypeConverter(typeof(ExcelConnectionStringBuilderPropertySorter))]
	[DefaultProperty("AuthScheme")]
	public partial class ExcelConnectionStringBuilder : DbConnectionStringBuilder {
		
		/// <summary>
		/// Each typed property keeps its value in one of these backing fields. The getters return
		/// the field, so a value read back through a property is the one last set through that
		/// property.
		/// </summary>
		private bool _AllowFormula;
		private string _AuthKey;
		private string _AuthScheme;
		private string _AuthToken;
		private bool _AutoCache;
		private string _AWSAccessKey;
		private string _AWSPrincipalArn;
		private string _AWSRegion;
		private string _AWSRoleARN;
		private string _AWSSecretKey;
		private string _AWSSessionToken;
		private string _AzureAccessKey;
		private string _AzureEnvironment;
		private string _AzureSharedAccessSignature;
		private string _AzureStorageAccount;
		private string _AzureTenant;
		private string _BrowsableSchemas;
		private bool _BufferChanges;
		private string _CacheConnection;
		private string _CacheLocation;
		private bool _CacheMetadata;
		private string _CacheProvider;
		private int _CacheTolerance;
		private string _CallbackURL;
		private string _Charset;
		private string _ClientCulture;
		private int _ConnectionLifeTime;
		private string _Culture;
		private string _CustomHeaders;
		private string _CustomUrlParams;
		private string _DefineTables;
		private string _EmptyValueMode;
		private string _ExcelFile;
		private string _FirewallPassword;
		private int _FirewallPort;
		private string _FirewallServer;
		private string _FirewallType;
		private string _FirewallUser;
		private bool _HasCrossSheetReferences;
		private string _Header;
		private bool _IgnoreCalcError;
		private bool _IncludeDropboxTeamResources;
		private string _InitiateOAuth;
		private string _KerberosKeytabFile;
		private string _Location;
		private string _Logfile;
		private string _LogModules;
		private int _MaxLogFileCount;
		private string _MaxLogFileSize;
		private int _MaxRows;
		private string _MFASerialNumber;
		private string _MFAToken;
		private string _NullValueMode;
		private string _NullValues;
		private string _OAuthAccessToken;
		private string _OAuthAccessTokenSecret;
		private string _OAuthAccessTokenURL;
		private string _OAuthAuthorizationURL;
		private string _OAuthClientId;
		private string _OAuthClientSecret;
		private string _OAuthExpiresIn;
		private string _OAuthGrantType;
		private bool _OAuthIncludeCallbackURL;
		private string _OAuthJWTCert;
		private string _OAuthJWTCertPassword;
		private string _OAuthJWTCertSubject;
		private string _OAuthJWTCertType;
		private string _OAuthJWTIssuer;
		private string _OAuthJWTSubject;
		private string _OAuthParams;
		private string _OAuthPasswordGrantMode;
		private string _OAuthRefreshToken;
		private string _OAuthRefreshTokenURL;
		private string _OAuthRequestTokenURL;
		private string _OAuthSettingsLocation;
		private string _OAuthTokenTimestamp;
		private string _OAuthVerifier;
		private string _OAuthVersion;
		private bool _Offline;
		private string _OracleNamespace;
		private string _Orientation;
		private string _Other;
		private string _Password;
		private int _PoolIdleTimeout;
		private int _PoolMaxSize;
		private int _PoolMinSize;
		private int _PoolWaitTime;
		private string _ProjectId;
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
		private bool _Recalculate;
		private string _Region;
		private int _RowScanDepth;
		private string _RTK;
		private string _SharePointEdition;
		private bool _ShowEmptyRows;
		private string _SSHAuthMode;
		private string _SSHClientCert;
		private string _SSHClientCertPassword;
		private string _SSHClientCertType;
		private string _SSLClientCert;
		private string _SSLClientCertPassword;
		private string _SSLClientCertSubject;
		private string _SSLClientCertType;
		private string _SSLMode;
		private string _SSLServerCert;
		private string _SSOLoginURL;
		private string _SSOProperties;
		private string _StorageBaseURL;
		private bool _SupportEnhancedSQL;
		private string _Tables;
		private int _Timeout;
		private string _TypeDetectionScheme;
		private string _URI;
		private bool _UseConnectionPooling;
		private bool _UseFastInsert;
		private string _User;
		private bool _UseVirtualHosting;
		private string _Verbosity;
		private string _Views;


		/// <summary>
		/// These hold settings that have no typed property. They are written into the connection
		/// string only through the provider list below.
		/// </summary>
		private Dictionary<string, string> _undocumentedProperties;
		private List<string> _providerUndocumentedPropertyList;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExcelConnectionStringBuilder"/> class.
		/// </summary>
		public ExcelConnectionStringBuilder() : this("") {
		}

		/// <summary>
		/// The keyword list starts as null and is filled only when something needs it.
		/// </summary>
		private ReadOnlyCollection<string> _validKeyWords = null;
		/// <summary>
		/// Key comparisons ignore case using ordinal rules, so "Excel File" and "excel file" name
		/// the same setting regardless of culture.
		/// </summary>
		private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;


        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelConnectionStringBuilder"/> class.
		/// </summary>
		/// <param name="connString">The new connection string for the connection.</param>
		public ExcelConnectionStringBuilder(string connString) {
			// Clear runs before the string is applied, so the assignment below starts from an
			// empty key set rather than merging into earlier state.
			Clear();
			// The parameterless constructor passes "", which takes the empty-string branch of the
			// setter and leaves no keys set.
			this.ConnectionString = connString;
		}
		
		/// <summary>
		/// Gets or sets the associated connection string that is supplied to Excel.
		/// </summary>
		public new string ConnectionString {
			get {
				// The getter rebuilds the string from the current keys every time it is read, so
				// the result always reflects the latest SetValue calls rather than a cached copy.
				ConnectorMetadata.ConnectionStringWriter restrictions = new ConnectorMetadata.ConnectionStringWriter();
				foreach(string key in this.Keys) {
					// Keys are lowered with the invariant culture so the same key always gives the
					// same form, whatever the machine's culture. For example, "Auth Scheme" and
					// "AUTH SCHEME" both become "auth scheme".
					string normalKey = key.ToLowerInvariant();
					object val;
					// Only keys that ShouldSerialize accepts and that still hold a value are
					// written out. The same lowered key is then used for the indexer read.
					if(ShouldSerialize(normalKey) && this.TryGetValue(normalKey, out val)) {
						// Values are converted with the invariant culture so numbers and booleans
						// round-trip the same on every machine. For example, 1.5 stays "1.5"
						// rather than "1,5" under a German culture. A null value is passed on as
						// null, not as an empty string.
						restrictions.Add(normalKey, this[normalKey] == null ? null : Convert.ToString(this[normalKey], System.Globalization.CultureInfo.InvariantCulture));
					}
				}
				// Undocumented properties are appended after the regular keys, and only those
				// named in the provider list. A stored undocumented value whose name is not in
				// that list is never serialized.
				foreach(string prop in ProviderUndocumentedPropertyList) {
					string normalKey = prop.ToLowerInvariant();
					// Both the list entries and the dictionary lookup use the lowered name, so the
					// two must agree on case-insensitive spelling.
					if (UndocumentedProperties.ContainsKey(normalKey)) {
						restrictions.Add(normalKey, UndocumentedProperties[normalKey]);
					}
				}
				// The writer produces the final normalized text. Callers see this form, not the
				// text they originally assigned.
				return restrictions.Build();
			}
			set {
				// A null or empty string goes straight to the base class without parsing, which
				// leaves the builder with no keys.
				if(string.IsNullOrEmpty(value)) {
					base.ConnectionString = value;
					return;
				}

				// The input is tokenized by the provider's own reader instead of the base parser.
				// This lets its quoting and escaping rules apply before the base class sees the
				// text.
				ConnectorMetadata.ConnectionStringReader cs = new ConnectorMetadata.ConnectionStringReader(value);
				ConnectorMetadata.ConnectionStringWriter allParameters = new ConnectorMetadata.ConnectionStringWriter();
				ConnectorMetadata.ConnectionStringEntry kvp;
				// Entries are copied in the order the reader yields them, and the loop ends when
				// Next returns null.
				while((kvp = cs.Next()) != null) {
					allParameters.Add(kvp.Key, kvp.Value);
				}

				// The base class receives the re-serialized text from the writer. The raw input is
				// never handed to it, so only the writer's escaping reaches the base parser.
				base.ConnectionString = allParameters.Build();
			}
		}

		/// <summary>
		/// Whether or not to treat values starting with an equals (=) sign as formulas during inserts and updates.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(true)]
		[DisplayName("Allow Formula")]
		[Description("Whether or not to treat values starting with an equals (=) sign as formulas during inserts and updates.")]
		[Category("Data")]
		public bool AllowFormula {
			get {
				return _AllowFormula;
			}
			set {
				// This bool defaults to true by attribute. The backing field itself starts false
				// until something assigns it.
				this._AllowFormula = value;
				// Every setter follows the same two steps. First it stores the field for the
				// getter, then it writes the same value under the display-name key so that it
				// appears in the connection string. The key text must match the DisplayName
				// attribute, or the designer and the serialized string would name the setting
				// differently.
				SetValue("Allow Formula", value);
			}
		}
	
		/// <summary>
		/// The authentication secret used to request and obtain the OAuth Access Token.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Auth Key")]
		[Description("The authentication secret used to request and obtain the OAuth Access Token.")]
		[DefaultValue("")]
		[Category("OAuth")]
		public string AuthKey {
			get {
				return _AuthKey;
			}
			set {
				this._AuthKey = value;
				SetValue("Auth Key", value);
			}
		}
	
		/// <summary>
		/// The candidate list feeds the type converter, which offers these values in a drop-down.
		/// The setter does not check the value against the list, so any string is stored as given.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Category("Authentication")]
		[DefaultValue("None")]
		[DisplayName("Auth Scheme")]
		[Description("The type of authentication to use when connecting to remote services.")]
		[TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
		[CandidateValue("None,Basic,Auto,Digest,NTLM,Negotiate,OAuth,OAuthJWT,SFTP,FTP,SSLCertificate,AwsRootKeys,AwsIAMRoles,AwsEC2Roles,AwsMFA,AwsTempCredentials,AwsCredentialsFile,AzureAD,AzureServicePrincipal,AzureMSI,OKTA,ADFS,OneLogin,PingFederate,HMAC")]
		public string AuthScheme {
			get {
				return _AuthScheme;
			}
			set {
				this._AuthScheme = value;
				// The stored key is "Auth Scheme" with a space. The getter of ConnectionString
				// emits it lowered as "auth scheme".
				SetValue("Auth Scheme", value);
			}
		}
	
		/// <summary>
		/// The authentication token used to request and obtain the OAuth Access Token.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("Auth Token")]
		[Description("The authentication token used to request and obtain the OAuth Access Token.")]
		[Category("OAuth")]
		public string AuthToken {
			get {
				return _AuthToken;
			}
			set {
				this._AuthToken = value;
				SetValue("Auth Token", value);
			}
		}
	
		/// <summary>
		/// Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .
		/// </summary>
		[Category("Caching")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		[DisplayName("Auto Cache")]
		[Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
		public bool AutoCache {
			get {
				return _AutoCache;
			}
			set {
				// AutoCache is a bool, so it is written through the invariant conversion as "True"
				// or "False".
				this._AutoCache = value;
				SetValue("Auto Cache", value);
			}
		}
	
		/// <summary>
		/// Your AWS account access key. This value is accessible from your AWS security credentials page.
		/// </summary>
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("AWS Authentication")]
		[Description("Your AWS account access key. This value is accessible from your AWS security credentials page.")]
		[DisplayName("AWS Access Key")]
		[MyBrowsable]
		public string AWSAccessKey {
			get {
				return _AWSAccessKey;
			}
			set {
				this._AWSAccessKey = value;
				SetValue("AWS Access Key", value);
			}
		}
	
		/// <summary>
		/// The ARN of the SAML Identity provider in your AWS account.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Category("AWS Authentication")]
		[DisplayName("AWS Principal Arn")]
		[Description("The ARN of the SAML Identity provider in your AWS account.")]
		[DefaultValue("")]
		public string AWSPrincipalArn {
			get {
				return _AWSPrincipalArn;
			}
			set {
				this._AWSPrincipalArn = value;
				SetValue("AWS Principal Arn", value);
			}
		}
	
		/// <summary>
		/// The hosting region for your Amazon Web Services.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[MyBrowsable]
		[TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
		[Category("AWS Authentication")]
		[Description("The hosting region for your Amazon Web Services.")]
		[DisplayName("AWS Region")]
		[DefaultValue("NORTHERNVIRGINIA")]
		[CandidateValue("OHIO,NORTHERNVIRGINIA,NORTHERNCALIFORNIA,OREGON,CAPETOWN,HONGKONG,MUMBAI,OSAKA,SEOUL,SINGAPORE,SYDNEY,TOKYO,CENTRAL,BEIJING,NINGXIA,FRANKFURT,IRELAND,LONDON,MILAN,PARIS,STOCKHOLM,BAHRAIN,SAOPAULO,GOVCLOUDEAST,GOVCLOUDWEST")]
		public string AWSRegion {
			get {
				return _AWSRegion;
			}
			set {
				this._AWSRegion = value;
				SetValue("AWS Region", value);
			}
		}
	
		/// <summary>
		/// The Amazon Resource Name of the role to use when authenticating.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[MyBrowsable]
		[DefaultValue("")]
		[Category("AWS Authentication")]
		[DisplayName("AWS Role ARN")]
		[Description("The Amazon Resource Name of the role to use when authenticating.")]
		public string AWSRoleARN {
			get {
				return _AWSRoleARN;
			}
			set {
				this._AWSRoleARN = value;
				SetValue("AWS Role ARN", value);
			}
		}
	
		/// <summary>
		/// Your AWS account secret key. This value is accessible from your AWS security credentials page.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("AWS Secret Key")]
		[Description("Your AWS account secret key. This value is accessible from your AWS security credentials page.")]
		[Category("AWS Authentication")]
		[MyBrowsable]
		public string AWSSecretKey {
			get {
				return _AWSSecretKey;
			}
			set {
				this._AWSSecretKey = value;
				SetValue("AWS Secret Key", value);
			}
		}
	
		/// <summary>
		/// Your AWS session token.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("AWS Session Token")]
		[DefaultValue("")]
		[Category("AWS Authentication")]
		[Description("Your AWS session token.")]
		public string AWSSessionToken {
			get {
				return _AWSSessionToken;
			}
			set {
				this._AWSSessionToken = value;
				SetValue("AWS Session Token", value);
			}
		}
	
		/// <summary>
		/// The storage key associated with your Excel account.
		/// </summary>
		[DefaultValue("")]
		[Category("Azure Authentication")]
		[Description("The storage key associated with your Excel account.")]
		[MyBrowsable]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Azure Access Key")]
		public string AzureAccessKey {
			get {
				return _AzureAccessKey;
			}
			set {
				this._AzureAccessKey = value;
				SetValue("Azure Access Key", value);
			}
		}
	
		/// <summary>
		/// The Azure Environment to use when establishing a connection.
		/// </summary>
		[DefaultValue("GLOBAL")]
		[Description("The Azure Environment to use when establishing a connection.")]
		[DisplayName("Azure Environment")]
		[CandidateValue("GLOBAL,CHINA,GERMANY,USGOVT,USGOVTDOD")]
		[TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
		[Category("Azure Authentication")]
		[RefreshProperties(RefreshProperties.All)]
		public string AzureEnvironment {
			get {
				return _AzureEnvironment;
			}
			set {
				this._AzureEnvironment = value;
				SetValue("Azure Environment", value);
			}
		}
	
		/// <summary>
		/// A shared access key signature that may be used for authentication.
		/// </summary>
		[DefaultValue("")]
		[MyBrowsable]
		[Category("Azure Authentication")]
		[Description("A shared access key signature that may be used for authentication.")]
		[DisplayName("Azure Shared Access Signature")]
		[RefreshProperties(RefreshProperties.All)]
		public string AzureSharedAccessSignature {
			get {
				return _AzureSharedAccessSignature;
			}
			set {
				this._AzureSharedAccessSignature = value;
				SetValue("Azure Shared Access Signature", value);
			}
		}
	
		/// <summary>
		/// The name of your Azure storage account.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The name of your Azure storage account.")]
		[Category("Azure Authentication")]
		[DefaultValue("")]
		[MyBrowsable]
		[DisplayName("Azure Storage Account")]
		public string AzureStorageAccount {
			get {
				return _AzureStorageAccount;
			}
			set {
				this._AzureStorageAccount = value;
				SetValue("Azure Storage Account", value);
			}
		}
	
		/// <summary>
		/// The Microsoft Online tenant being used to access data. If not specified, your default tentant will be used.
		/// </summary>
		[MyBrowsable]
		[DefaultValue("")]
		[Description("The Microsoft Online tenant being used to access data. If not specified, your default tentant will be used.")]
		[Category("Azure Authentication")]
		[DisplayName("Azure Tenant")]
		[RefreshProperties(RefreshProperties.All)]
		public string AzureTenant {
			get {
				return _AzureTenant;
			}
			set {
				this._AzureTenant = value;
				SetValue("Azure Tenant", value);
			}
		}
	
		/// <summary>
		/// This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
		[Category("Schema")]
		[DefaultValue("")]
		[DisplayName("Browsable Schemas")]
		public string BrowsableSchemas {
			get {
				return _BrowsableSchemas;
			}
			set {
				this._BrowsableSchemas = value;
				SetValue("Browsable Schemas", value);
			}
		}
	
		/// <summary>
		/// Indicates whether to hold changes to the data in memory until the connection is closed.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("Indicates whether to hold changes to the data in memory until the connection is closed.")]
		[Category("Connection")]
		[DefaultValue(true)]
		[DisplayName("Buffer Changes")]
		public bool BufferChanges {
			get {
				return _BufferChanges;
			}
			set {
				this._BufferChanges = value;
				SetValue("Buffer Changes", value);
			}
		}
	
		/// <summary>
		/// The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Category("Caching")]
		[Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
		[DisplayName("Cache Connection")]
		[DefaultValue("")]
		public string CacheConnection {
			get {
				return _CacheConnection;
			}
			set {
				this._CacheConnection = value;
				SetValue("Cache Connection", value);
			}
		}
	
		/// <summary>
		/// Specifies the path to the cache when caching to a file.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Category("Caching")]
		[Description("Specifies the path to the cache when caching to a file.")]
		[Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue("%APPDATA%\\CData\\Excel Data Provider")]
		[DisplayName("Cache Location")]
		public string CacheLocation {
			get {
				return _CacheLocation;
			}
			set {
				this._CacheLocation = value;
				SetValue("Cache Location", value);
			}
		}
	
		/// <summary>
		/// This property determines whether or not to cache the table metadata to a file store.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Category("Caching")]
		[Description("This property determines whether or not to cache the table metadata to a file store.")]
		[DefaultValue(false)]
		[DisplayName("Cache Metadata")]
		public bool CacheMetadata {
			get {
				return _CacheMetadata;
			}
			set {
				this._CacheMetadata = value;
				SetValue("Cache Metadata", value);
			}
		}
	
		/// <summary>
		/// The name of the provider to be used to cache data.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Description("The name of the provider to be used to cache data.")]
		[Category("Caching")]
		[DefaultValue("")]
		[DisplayName("Cache Provider")]
		public string CacheProvider {
			get {
				return _CacheProvider;
			}
			set {
				this._CacheProvider = value;
				SetValue("Cache Provider", value);
			}
		}
	
		/// <summary>
		/// The tolerance for stale data in the cache specified in seconds when using AutoCache .
		/// </summary>
		[Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
		[DisplayName("Cache Tolerance")]
		[Category("Caching")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(600)]
		public int CacheTolerance {
			get {
				return _CacheTolerance;
			}
			set {
				this._CacheTolerance = value;
				// An int goes through SetValue as an object, and the ConnectionString getter
				// converts it with the invariant culture. For example, 600 is written as "600".
				SetValue("Cache Tolerance", value);
			}
		}

		/// <summary>
		/// The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.
		/// </summary>
		[Description("The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.")]
		[DefaultValue("")]
		[DisplayName("Callback URL")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("OAuth")]
		public string CallbackURL {
			get {
				return _CallbackURL;
			}
			set {
				this._CallbackURL = value;
				SetValue("Callback URL", value);
			}
		}

		/// <summary>
		/// Specifies the session character set for encoding and decoding character data transferred to and from the Excel file. The default value is UTF-8.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Category("")]
		[DefaultValue("UTF-8")]
		[DisplayName("Charset")]
		[Description("Specifies the session character set for encoding and decoding character data transferred to and from the Excel file. The default value is UTF-8.")]
		public string Charset {
			get {
				return _Charset;
			}
			set {
				this._Charset = value;
				SetValue("Charset", value);
			}
		}
	
		/// <summary>
		/// This property can be used to specify the format of data (e.g., currency values) that is accepted by the client application.  This property can be used when the client application does not support the machine's culture settings. For example, Microsoft Access requires 'en-US'.
		/// </summary>
		[DefaultValue("")]
		[DisplayName("Client Culture")]
		[Description("This property can be used to specify the format of data (e.g., currency values) that is accepted by the client application.  This property can be used when the client application does not support the machine's culture settings. For example, Microsoft Access requires 'en-US'.")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("")]
		public string ClientCulture {
			get {
				return _ClientCulture;
			}
			set {
				this._ClientCulture = value;
				SetValue("Client Culture", value);
			}
		}

		/// <summary>
		/// The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.
		/// </summary>
		[Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("")]
		[DefaultValue(0)]
		[DisplayName("Connection Life Time")]
		public int ConnectionLifeTime {
			get {
				return _ConnectionLifeTime;
			}
			set {
				this._ConnectionLifeTime = value;
				// This is stored under the key "Connection Life Time", the same text as the
				// DisplayName.
				SetValue("Connection Life Time", value);
			}
		}
	
		/// <summary>
		/// This setting can be used to specify culture settings that determine how the provider interprets certain data types that are passed into the provider. For example, setting Culture='de-DE' will output German formats even on an American machine.
		/// </summary>
		[Category("")]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Culture")]
		[Description("This setting can be used to specify culture settings that determine how the provider interprets certain data types that are passed into the provider. For example, setting Culture='de-DE' will output German formats even on an American machine.")]
		public string Culture {
			get {
				return _Culture;
			}
			set {
				this._Culture = value;
				SetValue("Culture", value);
			}
		}
	
		/// <summary>
		/// Other headers as determined by the user (optional).
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[Category("")]
		[Description("Other headers as determined by the user (optional).")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DisplayName("Custom Headers")]
		public string CustomHeaders {
			get {
				return _CustomHeaders;
			}
			set {
				this._CustomHeaders = value;
				SetValue("Custom Headers", value);
			}
		}
	
		/// <summary>
		/// The custom query string to be included in the request.
		/// </summary>
		[DefaultValue("")]
		[Category("")]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Custom Url Params")]
		[Description("The custom query string to be included in the request.")]
		public string CustomUrlParams {
			get {
				return _CustomUrlParams;
			}
			set {
				this._CustomUrlParams = value;
				SetValue("Custom Url Params", value);
			}
		}

		/// <summary>
		/// Map Excel ranges to table names.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Define Tables")]
		[Category("Connection")]
		[DefaultValue("")]
		[Description("Map Excel ranges to table names.")]
		public string DefineTables {
			get {
				return _DefineTables;
			}
			set {
				this._DefineTables = value;
				SetValue("Define Tables", value);
			}
		}

		/// <summary>
		/// Indicates whether to read the empty values as empty or as null.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("ReadAsEmpty")]
		[Description("Indicates whether to read the empty values as empty or as null.")]
		[Category("Data")]
		[DisplayName("Empty Value Mode")]
		[TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
		[CandidateValue("ReadAsEmpty,ReadAsNull")]
		public string EmptyValueMode {
			get {
				return _EmptyValueMode;
			}
			set {
				this._EmptyValueMode = value;
				SetValue("Empty Value Mode", value);
			}
		}

		/// <summary>
		/// The location of an Excel file.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Category("Connection")]
		[Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue("")]
		[DisplayName("Excel File")]
		[Description("The location of an Excel file.")]
		public string ExcelFile {
			get {
				return _ExcelFile;
			}
			set {
				this._ExcelFile = value;
				SetValue("Excel File", value);
			}
		}
	
		/// <summary>
		/// A password used to authenticate to a proxy-based firewall.
		/// </summary>
		[Description("A password used to authenticate to a proxy-based firewall.")]
		[PasswordPropertyText(true)]
		[Category("Firewall")]
		[DefaultValue("")]
		[DisplayName("Firewall Password")]
		[RefreshProperties(RefreshProperties.All)]
		public string FirewallPassword {
			get {
				return _FirewallPassword;
			}
			set {
				this._FirewallPassword = value;
				// This value is written into the connection string like any other key.
				// PasswordPropertyText only masks it in property editors.
				SetValue("Firewall Password", value);
			}
		}
	
		/// <summary>
		/// The TCP port for a proxy-based firewall.
		/// </summary>
		[Category("Firewall")]
		[DefaultValue(0)]
		[DisplayName("Firewall Port")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The TCP port for a proxy-based firewall.")]
		public int FirewallPort {
			get {
				return _FirewallPort;
			}
			set {
				this._FirewallPort = value;
				SetValue("Firewall Port", value);
			}
		}
	
		/// <summary>
		/// The name or IP address of a proxy-based firewall.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Firewall Server")]
		[Description("The name or IP address of a proxy-based firewall.")]
		[DefaultValue("")]
		[Category("Firewall")]
		public string FirewallServer {
			get {
				return _FirewallServer;
			}
			set {
				this._FirewallServer = value;
				SetValue("Firewall Server", value);
			}
		}
	
		/// <summary>
		/// The protocol used by a proxy-based firewall.
		/// </summary>
		[TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
		[Description("The protocol used by a proxy-based firewall.")]
		[DefaultValue("NONE")]
		[CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Firewall Type")]
		[Category("Firewall")]
		public string FirewallType {
			get {
				return _FirewallType;
			}
			set {
				this._FirewallType = value;
				SetValue("Firewall Type", value);
			}
		}
	
		/// <summary>
		/// The user name to use to authenticate with a proxy-based firewall.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[Category("Firewall")]
		[DefaultValue("")]
		[DisplayName("Firewall User")]
		[Description("The user name to use to authenticate with a proxy-based firewall.")]
		public string FirewallUser {
			get {
				return _FirewallUser;
			}
			set {
				this._FirewallUser = value;
				SetValue("Firewall User", value);
			}
		}
	
		/// <summary>
		/// Indicates how cross sheet references are handled.
		/// </summary>
		[Description("Indicates how cross sheet references are handled.")]
		[DisplayName("Has Cross Sheet References")]
		[Category("Data")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(false)]
		public bool HasCrossSheetReferences {
			get {
				return _HasCrossSheetReferences;
			}
			set {
				this._HasCrossSheetReferences = value;
				SetValue("Has Cross Sheet References", value);
			}
		}
	
		/// <summary>
		/// Indicates whether the first row should be used as a column header.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Header")]
		[DefaultValue("true")]
		[Category("Connection")]
		[Description("Indicates whether the first row should be used as a column header.")]
		public string Header {
			get {
				return _Header;
			}
			set {
				this._Header = value;
				// Because the value is a string, no bool conversion takes place, unlike
				// AllowFormula, which is a bool.
				SetValue("Header", value);
			}
		}
	}
}
