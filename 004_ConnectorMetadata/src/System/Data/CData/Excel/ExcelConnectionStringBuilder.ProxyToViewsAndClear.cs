/*
 * Exposes Excel connection settings as typed properties on a DbConnectionStringBuilder. Each
 * property has a private backing field and designer metadata: display name, category, default and
 * description. Each setter first writes its field and then passes the display name and the new
 * value to SetValue, so the typed value and its keyword form are set together under the spaced
 * display name. The string indexer sends reads and writes through TryGetValue and TrySetValue, and
 * throws whatever InvalidKeyword builds when a key is refused. Clear empties the base keyword
 * store and then writes defaults straight into the fields.
 */
using System;
using System.ComponentModel;
using System.Data.Common;

namespace System.Data.CData.Excel {
	public partial class ExcelConnectionStringBuilder : DbConnectionStringBuilder {
		/// <summary>
		/// RefreshProperties.All makes a property grid re-query every property after this one is
		/// edited, so a designer redraws the whole list. The same attribute is on every property
		/// here.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("Proxy Exceptions")]
		[Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
		[Category("Proxy")]
		public string ProxyExceptions {
			get { return _ProxyExceptions; }
			// The key handed to SetValue is the display name with its space ("Proxy Exceptions"),
			// not the property name. If the DisplayName attribute changes without this literal,
			// the grid label and the keyword would no longer match.
			set { _ProxyExceptions = value; SetValue("Proxy Exceptions", value); }
		}

		/// <summary>
		/// PasswordPropertyText(true) makes a property grid mask the text. It only affects display:
		/// the getter still returns the plain string, and SetValue receives it unchanged.
		/// </summary>
		[DisplayName("Proxy Password")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[Description("A password to be used to authenticate to the ProxyServer proxy.")]
		[PasswordPropertyText(true)]
		[Category("Proxy")]
		public string ProxyPassword {
			get { return _ProxyPassword; }
			set { _ProxyPassword = value; SetValue("Proxy Password", value); }
		}

		/// <summary>
		/// DefaultValue(80) is only metadata: it tells a designer which value counts as default and
		/// does not set the field. The 80 a fresh Clear leaves here comes from the assignment in
		/// Clear, so the two numbers must be changed together.
		/// </summary>
		[DisplayName("Proxy Port")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The TCP port the ProxyServer proxy is running on.")]
		[DefaultValue(80)]
		[Category("Proxy")]
		public int ProxyPort {
			get { return _ProxyPort; }
			// The int is boxed when passed to SetValue. This setter stores any int as given and
			// applies no port range of its own.
			set { _ProxyPort = value; SetValue("Proxy Port", value); }
		}

		[DefaultValue("")]
		[DisplayName("Proxy Server")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The hostname or IP address of a proxy to route HTTP traffic through.")]
		[Category("Proxy")]
		public string ProxyServer {
			get { return _ProxyServer; }
			set { _ProxyServer = value; SetValue("Proxy Server", value); }
		}

		/// <summary>
		/// The TypeConverter and the comma-separated CandidateValue list are attribute metadata for
		/// designers. The setter itself stores any string, including one outside AUTO, ALWAYS,
		/// NEVER or TUNNEL, or a value in different case.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
		[CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
		[DefaultValue("AUTO")]
		[Description("The SSL type to use when connecting to the ProxyServer proxy.")]
		[Category("Proxy")]
		[DisplayName("Proxy SSL Type")]
		public string ProxySSLType {
			get { return _ProxySSLType; }
			set { _ProxySSLType = value; SetValue("Proxy SSL Type", value); }
		}

		[Description("A user name to be used to authenticate to the ProxyServer proxy.")]
		[DisplayName("Proxy User")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[Category("Proxy")]
		public string ProxyUser {
			get { return _ProxyUser; }
			set { _ProxyUser = value; SetValue("Proxy User", value); }
		}

		[Category("")]
		[DisplayName("Pseudo Columns")]
		[Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		public string PseudoColumns {
			get { return _PseudoColumns; }
			set { _PseudoColumns = value; SetValue("Pseudo Columns", value); }
		}

		/// <summary>
		/// The bool setters follow the same pattern as the string ones: the field takes the value
		/// and SetValue receives it boxed under the "Readonly" key.
		/// </summary>
		[DisplayName("Readonly")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("")]
		[DefaultValue(false)]
		[Description("You can use this property to enforce read-only access to Excel from the provider.")]
		public bool Readonly {
			get { return _Readonly; }
			set { _Readonly = value; SetValue("Readonly", value); }
		}

		[DisplayName("Recalculate")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Data")]
		[DefaultValue(true)]
		[Description("Indicates whether to recalculate all formulas when data is read.")]
		public bool Recalculate {
			get { return _Recalculate; }
			set { _Recalculate = value; SetValue("Recalculate", value); }
		}

		[DisplayName("Region")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Connection")]
		[DefaultValue("")]
		[Description("The hosting region for your S3-like Web Services.")]
		public string Region {
			get { return _Region; }
			set { _Region = value; SetValue("Region", value); }
		}

		/// <summary>
		/// The default of 15 appears twice, in DefaultValue here and in the reset inside Clear.
		/// After Clear the getter returns 15 even though the keyword store is empty.
		/// </summary>
		[DisplayName("Row Scan Depth")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(15)]
		[Category("")]
		[Description("The maximum number of rows to scan to look for the columns available in a table.")]
		public int RowScanDepth {
			get { return _RowScanDepth; }
			set { _RowScanDepth = value; SetValue("Row Scan Depth", value); }
		}

		[DisplayName("RTK")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("")]
		[Description("The runtime key used for licensing.")]
		[DefaultValue("")]
		public string RTK {
			// The getter copies the field into a local and returns it, which yields the same value
			// as returning the field directly.
			get { var _msRetVal = _RTK; { return _msRetVal; } }
			set { _RTK = value; SetValue("RTK", value); }
		}

		[RefreshProperties(RefreshProperties.All)]
		[Description("The edition of SharePoint being used. Set either SharePointOnline or SharePointOnPremise.")]
		[MyBrowsable]
		[DefaultValue("SharePointOnline")]
		[TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
		[CandidateValue("SharePointOnline,SharePointOnPremise")]
		[DisplayName("Share Point Edition")]
		[Category("Authentication")]
		public string SharePointEdition {
			get { return _SharePointEdition; }
			set { _SharePointEdition = value; SetValue("Share Point Edition", value); }
		}

		[DisplayName("Show Empty Rows")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Indicates whether or not the empty rows should be pushed.")]
		[DefaultValue(false)]
		[Category("Data")]
		public bool ShowEmptyRows {
			get { return _ShowEmptyRows; }
			set { _ShowEmptyRows = value; SetValue("Show Empty Rows", value); }
		}

		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
		[CandidateValue("None,Password,Public_Key")]
		[Description("The authentication method to be used to log on to an SFTP server.")]
		[Category("SSH")]
		[DefaultValue("Password")]
		[DisplayName("SSH Auth Mode")]
		public string SSHAuthMode {
			get { return _SSHAuthMode; }
			set { _SSHAuthMode = value; SetValue("SSH Auth Mode", value); }
		}

		[Category("SSH")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[DisplayName("SSH Client Cert")]
		[Description("A certificate to be used for authenticating the user.")]
		public string SSHClientCert {
			get { return _SSHClientCert; }
			set { _SSHClientCert = value; SetValue("SSH Client Cert", value); }
		}

		[Category("SSH")]
		[DisplayName("SSH Client Cert Password")]
		[PasswordPropertyText(true)]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The password of the SSHClientCert certificate if it has one.")]
		public string SSHClientCertPassword {
			get { return _SSHClientCertPassword; }
			set { _SSHClientCertPassword = value; SetValue("SSH Client Cert Password", value); }
		}

		/// <summary>
		/// This candidate list is a separate string from the one on SSLClientCertType. The two
		/// differ in members and order, so editing one does not change the other.
		/// </summary>
		[Category("SSH")]
		[Description("The type of SSHClientCert certificate.")]
		[TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("PUBLIC_KEY_FILE")]
		[CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_BLOB,P7BFILE,P7BBLOB,SSHPUBLIC_KEY_FILE,PPKFILE,PPKBLOB,XMLFILE,XMLBLOB")]
		[DisplayName("SSH Client Cert Type")]
		public string SSHClientCertType {
			get { return _SSHClientCertType; }
			set { _SSHClientCertType = value; SetValue("SSH Client Cert Type", value); }
		}

		/// <summary>
		/// The MultilineStringEditor editor lets a designer enter text that spans several lines.
		/// The property still holds and forwards a single string.
		/// </summary>
		[DisplayName("SSL Client Cert")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[Category("SSL")]
		[Description("The TLS/SSL client certificate store for SSL Client Authentication (2-way SSL).")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string SSLClientCert {
			get { return _SSLClientCert; }
			set { _SSLClientCert = value; SetValue("SSL Client Cert", value); }
		}

		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[PasswordPropertyText(true)]
		[Category("SSL")]
		[DisplayName("SSL Client Cert Password")]
		[Description("The password for the TLS/SSL client certificate.")]
		public string SSLClientCertPassword {
			get { return _SSLClientCertPassword; }
			set { _SSLClientCertPassword = value; SetValue("SSL Client Cert Password", value); }
		}

		/// <summary>
		/// The default "*" here matches the value Clear writes to _SSLClientCertSubject. The two
		/// must stay identical for a designer to treat a cleared builder as unchanged.
		/// </summary>
		[Category("SSL")]
		[DisplayName("SSL Client Cert Subject")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("*")]
		[Description("The subject of the TLS/SSL client certificate.")]
		public string SSLClientCertSubject {
			get { return _SSLClientCertSubject; }
			set { _SSLClientCertSubject = value; SetValue("SSL Client Cert Subject", value); }
		}

		[TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
		[DisplayName("SSL Client Cert Type")]
		[DefaultValue("USER")]
		[CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB")]
		[Description("The type of key store containing the TLS/SSL client certificate.")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("SSL")]
		public string SSLClientCertType {
			get { return _SSLClientCertType; }
			set { _SSLClientCertType = value; SetValue("SSL Client Cert Type", value); }
		}

		[TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
		[CandidateValue("AUTOMATIC,NONE,IMPLICIT,EXPLICIT")]
		[DefaultValue("AUTOMATIC")]
		[MyBrowsable]
		[DisplayName("SSL Mode")]
		[Category("SSL")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The authentication mechanism to be used when connecting to the FTP or FTPS server.")]
		public string SSLMode {
			get { return _SSLMode; }
			set { _SSLMode = value; SetValue("SSL Mode", value); }
		}

		[DisplayName("SSL Server Cert")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[DefaultValue("")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
		[Category("SSL")]
		public string SSLServerCert {
			get { return _SSLServerCert; }
			set { _SSLServerCert = value; SetValue("SSL Server Cert", value); }
		}

		[DefaultValue("")]
		[Description("The identity provider's login URL.")]
		[DisplayName("SSO Login URL")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("SSO")]
		public string SSOLoginURL {
			get { return _SSOLoginURL; }
			set { _SSOLoginURL = value; SetValue("SSO Login URL", value); }
		}

		[DisplayName("SSO Properties")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("SSO")]
		[Description("Additional properties required to connect to the identity provider in a semicolon-separated list.")]
		[DefaultValue("")]
		public string SSOProperties {
			get { return _SSOProperties; }
			set { _SSOProperties = value; SetValue("SSO Properties", value); }
		}

		[Description("The URL of a cloud storage service provider.")]
		[Category("Connection")]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Storage Base URL")]
		[DefaultValue("")]
		public string StorageBaseURL {
			get { return _StorageBaseURL; }
			set { _StorageBaseURL = value; SetValue("Storage Base URL", value); }
		}

		[RefreshProperties(RefreshProperties.All)]
		[Category("")]
		[Description("This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.")]
		[DefaultValue(true)]
		[DisplayName("Support Enhanced SQL")]
		public bool SupportEnhancedSQL {
			get { return _SupportEnhancedSQL; }
			set { _SupportEnhancedSQL = value; SetValue("Support Enhanced SQL", value); }
		}

		[DefaultValue("")]
		[DisplayName("Tables")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
		[Category("Schema")]
		public string Tables {
			get { return _Tables; }
			set { _Tables = value; SetValue("Tables", value); }
		}

		/// <summary>
		/// Stored as a plain int of seconds per the description. DefaultValue(60) and the 60
		/// written by Clear have to agree.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(60)]
		[DisplayName("Timeout")]
		[Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
		[Category("")]
		public int Timeout {
			get { return _Timeout; }
			set { _Timeout = value; SetValue("Timeout", value); }
		}

		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(ExcelConnectionStringBuilderConverter))]
		[CandidateValue("None,RowScan,ColumnFormat")]
		[DefaultValue("ColumnFormat")]
		[Description("Determines how the provider detects the data types of columns.")]
		[DisplayName("Type Detection Scheme")]
		[Category("Data")]
		public string TypeDetectionScheme {
			get { return _TypeDetectionScheme; }
			set { _TypeDetectionScheme = value; SetValue("Type Detection Scheme", value); }
		}

		[Description("The Uniform Resource Identifier (URI) for the Excel resource location.")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[DisplayName("URI")]
		[Category("Connection")]
		[DefaultValue("")]
		public string URI {
			get { return _URI; }
			set { _URI = value; SetValue("URI", value); }
		}

		[DefaultValue(false)]
		[DisplayName("Use Connection Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("")]
		[Description("This property enables connection pooling.")]
		public bool UseConnectionPooling {
			get { return _UseConnectionPooling; }
			set { _UseConnectionPooling = value; SetValue("Use Connection Pooling", value); }
		}

		[DefaultValue(false)]
		[Category("Data")]
		[RefreshProperties(RefreshProperties.All)]
		[Description("Indicates whether to use the fastInsert when executing Insert Statement.")]
		[DisplayName("Use Fast Insert")]
		public bool UseFastInsert {
			get { return _UseFastInsert; }
			set { _UseFastInsert = value; SetValue("Use Fast Insert", value); }
		}

		[Category("Authentication")]
		[DisplayName("User")]
		[RefreshProperties(RefreshProperties.All)]
		[MyBrowsable]
		[Description("The Excel user account used to authenticate.")]
		[DefaultValue("")]
		public string User {
			get { return _User; }
			set { _User = value; SetValue("User", value); }
		}

		[Description("If true (default), buckets will be referenced in the request using the hosted-style request: http://yourbucket.s3.amazonaws.com/yourobject. If set to false, the bean will use the path-style request: http://s3.amazonaws.com/yourbucket/yourobject. Note that this property will be set to false, in case of an S3 based custom service when the CustomURL is specified.")]
		[Category("Connection")]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Use Virtual Hosting")]
		[DefaultValue(true)]
		public bool UseVirtualHosting {
			get { return _UseVirtualHosting; }
			set { _UseVirtualHosting = value; SetValue("Use Virtual Hosting", value); }
		}

		/// <summary>
		/// Verbosity is kept as a string, not a number, so both the DefaultValue and the reset in
		/// Clear use the text "1".
		/// </summary>
		[Category("Logging")]
		[RefreshProperties(RefreshProperties.All)]
		[DisplayName("Verbosity")]
		[DefaultValue("1")]
		[Description("The verbosity level that determines the amount of detail included in the log file.")]
		public string Verbosity {
			get { return _Verbosity; }
			set { _Verbosity = value; SetValue("Verbosity", value); }
		}

		[DisplayName("Views")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue("")]
		[Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
		[Category("Schema")]
		public string Views {
			get { return _Views; }
			set { _Views = value; SetValue("Views", value); }
		}

		/// <summary>
		/// Routes keyword access through the TryGetValue and TrySetValue members instead of the
		/// base dictionary indexer. A refused key therefore throws the exception InvalidKeyword
		/// returns for that key, rather than failing in some other way.
		/// </summary>
		public override object this[string key] {
			// On a miss, the out value is discarded and the InvalidKeyword exception is thrown. A
			// caller therefore never receives the null placeholder from this getter.
			get { object _msRetVal = null; if (TryGetValue(key, out _msRetVal)) { return _msRetVal; } else { throw InvalidKeyword(key); } }
			// A false result from TrySetValue is turned into the InvalidKeyword exception, so a
			// rejected key never fails silently through the indexer.
			set { if (!TrySetValue(key, value)) { throw InvalidKeyword(key); } }
		}

		/// <summary>
		/// Resets the builder in two steps: the base store is emptied first, then every backing
		/// field is set directly to its default. Because the fields are written without their
		/// setters, SetValue is not called here. The connection string stays empty while the
		/// getters report defaults; for example, ProxyPort reads 80 with no "Proxy Port" keyword
		/// present.
		/// </summary>
		public override void Clear() {
			// DbConnectionStringBuilder.Clear removes all keyword/value pairs, leaving
			// ConnectionString empty. Running it before the field resets means nothing below adds
			// keywords back.
			base.Clear();
			// The resets cover properties declared in other parts of this partial class as well as
			// this one. A backing field missing from this list would keep its previous value after
			// Clear while the keyword store is emptied, so any new property needs a line here.
			_AllowFormula = true;
			_AuthKey = "";
			_AuthScheme = "None";
			_AuthToken = "";
			_AutoCache = false;
			_AWSAccessKey = "";
			_AWSPrincipalArn = "";
			_AWSRegion = "NORTHERNVIRGINIA";
			_AWSRoleARN = "";
			_AWSSecretKey = "";
			_AWSSessionToken = "";
			_AzureAccessKey = "";
			_AzureEnvironment = "GLOBAL";
			_AzureSharedAccessSignature = "";
			_AzureStorageAccount = "";
			_AzureTenant = "";
			_BrowsableSchemas = "";
			_BufferChanges = true;
			_CacheConnection = "";
			// The verbatim string keeps %APPDATA% as literal token text. Nothing in this method
			// expands the environment variable.
			_CacheLocation = @"%APPDATA%\CData\Excel Data Provider";
			_CacheMetadata = false;
			_CacheProvider = "";
			_CacheTolerance = 600;
			_CallbackURL = "";
			_Charset = "UTF-8";
			_ClientCulture = "";
			_ConnectionLifeTime = 0;
			_Culture = "";
			_CustomHeaders = "";
			_CustomUrlParams = "";
			_DefineTables = "";
			_EmptyValueMode = "ReadAsEmpty";
			_ExcelFile = "";
			_FirewallPassword = "";
			_FirewallPort = 0;
			_FirewallServer = "";
			_FirewallType = "NONE";
			_FirewallUser = "";
			_HasCrossSheetReferences = false;
			_Header = "true";
			_IgnoreCalcError = false;
			_IncludeDropboxTeamResources = false;
			_InitiateOAuth = "OFF";
			_KerberosKeytabFile = "";
			_Location = @"%APPDATA%\CData\Excel Data Provider\Schema";
			_Logfile = "";
			_LogModules = "";
			// MaxLogFileCount and MaxRows are both reset to -1, while ConnectionLifeTime and
			// FirewallPort are reset to 0. These are the exact values a cleared builder reports.
			_MaxLogFileCount = -1;
			_MaxLogFileSize = "100MB";
			_MaxRows = -1;
			_MFASerialNumber = "";
			_MFAToken = "";
			_NullValueMode = "ReadAsNull";
			_NullValues = "";
			_OAuthAccessToken = "";
			_OAuthAccessTokenSecret = "";
			_OAuthAccessTokenURL = "";
			_OAuthAuthorizationURL = "";
			_OAuthClientId = "";
			_OAuthClientSecret = "";
			_OAuthExpiresIn = "";
			_OAuthGrantType = "CODE";
			_OAuthIncludeCallbackURL = true;
			_OAuthJWTCert = "";
			_OAuthJWTCertPassword = "";
			_OAuthJWTCertSubject = "*";
			_OAuthJWTCertType = "USER";
			_OAuthJWTIssuer = "";
			_OAuthJWTSubject = "";
			_OAuthParams = "";
			_OAuthPasswordGrantMode = "Post";
			_OAuthRefreshToken = "";
			_OAuthRefreshTokenURL = "";
			_OAuthRequestTokenURL = "";
			_OAuthSettingsLocation = @"%APPDATA%\CData\Excel Data Provider\OAuthSettings.txt";
			_OAuthTokenTimestamp = "";
			_OAuthVerifier = "";
			_OAuthVersion = "Disabled";
			_Offline = false;
			_OracleNamespace = "";
			_Orientation = "Vertical";
			_Other = "";
			_Password = "";
			_PoolIdleTimeout = 60;
			_PoolMaxSize = 100;
			_PoolMinSize = 1;
			_PoolWaitTime = 60;
			_ProjectId = "";
			// Each reset value in this file matches the DefaultValue attribute of its property.
			// Examples are ProxyPort 80, ProxySSLType "AUTO", RowScanDepth 15 and
			// SSHClientCertType "PUBLIC_KEY_FILE". Changing one side without the other makes a
			// designer report a cleared builder as modified.
			_ProxyAuthScheme = "BASIC";
			_ProxyAutoDetect = true;
			_ProxyExceptions = "";
			_ProxyPassword = "";
			// A direct field write, so unlike the ProxyPort setter it does not add a "Proxy Port"
			// keyword. After Clear the getter returns 80 while the keyword store has no entry for
			// it.
			_ProxyPort = 80;
			_ProxyServer = "";
			_ProxySSLType = "AUTO";
			_ProxyUser = "";
			_PseudoColumns = "";
			_Readonly = false;
			_Recalculate = true;
			_Region = "";
			_RowScanDepth = 15;
			_RTK = "";
			_SharePointEdition = "SharePointOnline";
			_ShowEmptyRows = false;
			_SSHAuthMode = "Password";
			_SSHClientCert = "";
			_SSHClientCertPassword = "";
			_SSHClientCertType = "PUBLIC_KEY_FILE";
			_SSLClientCert = "";
			_SSLClientCertPassword = "";
			_SSLClientCertSubject = "*";
			_SSLClientCertType = "USER";
			_SSLMode = "AUTOMATIC";
			_SSLServerCert = "";
			_SSOLoginURL = "";
			_SSOProperties = "";
			_StorageBaseURL = "";
			// Booleans with a true default, such as SupportEnhancedSQL, Recalculate and
			// UseVirtualHosting, are set back to true here. Those with a false default are set to
			// false, matching their DefaultValue attributes.
			_SupportEnhancedSQL = true;
			_Tables = "";
			_Timeout = 60;
			_TypeDetectionScheme = "ColumnFormat";
			_URI = "";
			_UseConnectionPooling = false;
			_UseFastInsert = false;
			_User = "";
			_UseVirtualHosting = true;
			_Verbosity = "1";
			_Views = "";
			// The undocumented-properties field is set to null rather than emptied. Code that
			// reads it after Clear sees null, not an empty collection.
			_undocumentedProperties = null;
		}
	}
}
