/*
 * Exposes the builder's connection settings whose names run from O to W as typed,
 * designer-annotated properties. Each property keeps its value in a private backing field that its
 * getter reads, and its setter also passes the value to SetValue under a spaced keyword. That
 * keyword is the same text as the property's DisplayName. The attributes drive property-grid
 * editing: category grouping, masked passwords, default highlighting, custom editors and
 * converters, and a full refresh of the grid after any change. The string indexer closes the file
 * and routes arbitrary keywords through TryGetValue and TrySetValue, turning any miss into the
 * exception InvalidKeyword builds.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Security;

namespace System.Data.CData.Salesforce {
	public partial class SalesforceConnectionStringBuilder : DbConnectionStringBuilder {

		/// <summary>
		/// PasswordPropertyText only masks the text in a property grid. The field still holds the
		/// plain string, and the setter passes it to SetValue unchanged under "OAuth JWT Cert
		/// Password".
		/// </summary>
		[Category("JWT OAuth")]
		[PasswordPropertyText(true)]
		[Description("The password for the OAuth JWT certificate.")]
		[DefaultValue("")]
		[DisplayName("OAuth JWT Cert Password")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthJWTCertPassword {
			get {
				string value = _OAuthJWTCertPassword;
				
				return value;
			}
			set {
				// Every setter in this file follows this order: backing field first, then
				// SetValue. The getter reads only the field, so the field and the keyword store
				// stay in step only while writes go through the setter.
				_OAuthJWTCertPassword = value;
				SetValue("OAuth JWT Cert Password", value);
			}
		}
		
		/// <summary>
		/// DefaultValue("*") tells designers which value counts as the default, which affects bold
		/// display and reset in a grid. It does not assign the backing field.
		/// </summary>
		[Category("JWT OAuth")]
		[Description("The subject of the OAuth JWT certificate.")]
		[DefaultValue("*")]
		[DisplayName("OAuth JWT Cert Subject")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthJWTCertSubject {
			get {
				string value = _OAuthJWTCertSubject;
				
				return value;
			}
			set {
				_OAuthJWTCertSubject = value;
				SetValue("OAuth JWT Cert Subject", value);
			}
		}
		
		/// <summary>
		/// The converter is attached together with a CandidateValue list of 16 comma-separated
		/// names. The setter itself accepts any string, so a value outside that list is stored and
		/// passed on unchanged.
		/// </summary>
		[Category("JWT OAuth")]
		[TypeConverter(typeof(SalesforceConnectionStringBuilderConverter))]
		[CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB")]
		[Description("The type of key store containing the JWT Certificate.")]
		[DefaultValue("USER")]
		[DisplayName("OAuth JWT Cert Type")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthJWTCertType {
			get {
				string value = _OAuthJWTCertType;
				
				return value;
			}
			set {
				_OAuthJWTCertType = value;
				SetValue("OAuth JWT Cert Type", value);
			}
		}
		
		/// <summary>
		/// Stored as given with no format check. An empty string matches the declared default.
		/// </summary>
		[Category("JWT OAuth")]
		[Description("The issuer of the Java Web Token.")]
		[DefaultValue("")]
		[DisplayName("OAuth JWT Issuer")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthJWTIssuer {
			get {
				string value = _OAuthJWTIssuer;
				
				return value;
			}
			set {
				_OAuthJWTIssuer = value;
				SetValue("OAuth JWT Issuer", value);
			}
		}
		
		/// <summary>
		/// Same field-then-SetValue pattern, keyed "OAuth JWT Subject".
		/// </summary>
		[Category("JWT OAuth")]
		[Description("The user subject for which the application is requesting delegated access.")]
		[DefaultValue("")]
		[DisplayName("OAuth JWT Subject")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthJWTSubject {
			get {
				string value = _OAuthJWTSubject;
				
				return value;
			}
			set {
				_OAuthJWTSubject = value;
				SetValue("OAuth JWT Subject", value);
			}
		}
		
		/// <summary>
		/// Token text is held as an ordinary string with no masking attribute, unlike the password
		/// properties in this file.
		/// </summary>
		[Category("OAuth")]
		[Description("The OAuth refresh token for the corresponding OAuth access token.")]
		[DefaultValue("")]
		[DisplayName("OAuth Refresh Token")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthRefreshToken {
			get {
				string value = _OAuthRefreshToken;
				
				return value;
			}
			set {
				_OAuthRefreshToken = value;
				SetValue("OAuth Refresh Token", value);
			}
		}
		
		/// <summary>
		/// No URL parsing or validation happens here. Any string, including a malformed one, is
		/// stored and passed to SetValue.
		/// </summary>
		[Category("OAuth")]
		[Description("The server URL to use if authenticating with OAuth.")]
		[DefaultValue("")]
		[DisplayName("OAuth Server URL")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthServerURL {
			get {
				string value = _OAuthServerURL;
				
				return value;
			}
			set {
				_OAuthServerURL = value;
				SetValue("OAuth Server URL", value);
			}
		}
		
		/// <summary>
		/// The FileSelector editor lets a grid user pick the path. The %APPDATA% token in the
		/// default is kept literally in the attribute, and nothing in this setter expands it.
		/// </summary>
		[Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("OAuth")]
		[Description("The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.")]
		[DefaultValue("%APPDATA%\\CData\\Salesforce Data Provider\\OAuthSettings.txt")]
		[DisplayName("OAuth Settings Location")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthSettingsLocation {
			get {
				string value = _OAuthSettingsLocation;
				
				return value;
			}
			set {
				_OAuthSettingsLocation = value;
				SetValue("OAuth Settings Location", value);
			}
		}
		
		/// <summary>
		/// The timestamp is kept as text, so no numeric parsing or range check happens in this
		/// setter. A millisecond value such as 1700000000000 would exceed int range, but as a
		/// string it is stored unchanged.
		/// </summary>
		[Category("OAuth")]
		[Description("The Unix epoch timestamp in milliseconds when the current Access Token was created.")]
		[DefaultValue("")]
		[DisplayName("OAuth Token Timestamp")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthTokenTimestamp {
			get {
				string value = _OAuthTokenTimestamp;
				
				return value;
			}
			set {
				_OAuthTokenTimestamp = value;
				SetValue("OAuth Token Timestamp", value);
			}
		}
		
		/// <summary>
		/// Plain string pass-through keyed "OAuth Verifier".
		/// </summary>
		[Category("OAuth")]
		[Description("The verifier code returned from the OAuth authorization URL.")]
		[DefaultValue("")]
		[DisplayName("OAuth Verifier")]
		[RefreshProperties(RefreshProperties.All)]
		public string OAuthVerifier {
			get {
				string value = _OAuthVerifier;
				
				return value;
			}
			set {
				_OAuthVerifier = value;
				SetValue("OAuth Verifier", value);
			}
		}
		
		/// <summary>
		/// The bool itself is handed to SetValue rather than a string form. Its default false
		/// matches the uninitialised state of a bool field.
		/// </summary>
		[Category("Caching")]
		[Description("Use offline mode to get the data from the cache instead of the live source.")]
		[DefaultValue(false)]
		[DisplayName("Offline")]
		[RefreshProperties(RefreshProperties.All)]
		public bool Offline {
			get {
				bool value = _Offline;
				
				return value;
			}
			set {
				_Offline = value;
				SetValue("Offline", value);
			}
		}
		
		/// <summary>
		/// Listed under an empty category name. The value is one opaque string stored as given.
		/// </summary>
		[Category("")]
		[Description("These hidden properties are used only in specific use cases.")]
		[DefaultValue("")]
		[DisplayName("Other")]
		[RefreshProperties(RefreshProperties.All)]
		public string Other {
			get {
				string value = _Other;
				
				return value;
			}
			set {
				_Other = value;
				SetValue("Other", value);
			}
		}
		
		/// <summary>
		/// Carries MyBrowsable, as do the other Authentication entries in this file: SecurityToken,
		/// User and UseSandbox. It is also masked in grids by PasswordPropertyText.
		/// </summary>
		[MyBrowsable]
		[Category("Authentication")]
		[PasswordPropertyText(true)]
		[Description("The password used to authenticate the user.")]
		[DefaultValue("")]
		[DisplayName("Password")]
		[RefreshProperties(RefreshProperties.All)]
		public string Password {
			get {
				string value = _Password;
				
				return value;
			}
			set {
				_Password = value;
				SetValue("Password", value);
			}
		}
		
		/// <summary>
		/// Any int, including zero or a negative number, is stored and passed on. This setter does
		/// no range checking.
		/// </summary>
		[Category("")]
		[Description("The allowed idle time for a connection before it is closed.")]
		[DefaultValue(60)]
		[DisplayName("Pool Idle Timeout")]
		[RefreshProperties(RefreshProperties.All)]
		public int PoolIdleTimeout {
			get {
				int value = _PoolIdleTimeout;
				
				return value;
			}
			set {
				_PoolIdleTimeout = value;
				SetValue("Pool Idle Timeout", value);
			}
		}
		
		/// <summary>
		/// Nothing here compares this value with PoolMinSize. A max smaller than the min is
		/// accepted as is.
		/// </summary>
		[Category("")]
		[Description("The maximum connections in the pool.")]
		[DefaultValue(100)]
		[DisplayName("Pool Max Size")]
		[RefreshProperties(RefreshProperties.All)]
		public int PoolMaxSize {
			get {
				int value = _PoolMaxSize;
				
				return value;
			}
			set {
				_PoolMaxSize = value;
				SetValue("Pool Max Size", value);
			}
		}
		
		/// <summary>
		/// Default 1 with no lower bound enforced in this setter.
		/// </summary>
		[Category("")]
		[Description("The minimum number of connections in the pool.")]
		[DefaultValue(1)]
		[DisplayName("Pool Min Size")]
		[RefreshProperties(RefreshProperties.All)]
		public int PoolMinSize {
			get {
				int value = _PoolMinSize;
				
				return value;
			}
			set {
				_PoolMinSize = value;
				SetValue("Pool Min Size", value);
			}
		}
		
		/// <summary>
		/// Stored as an int in the unit the description gives, seconds, with no conversion here.
		/// </summary>
		[Category("")]
		[Description("The max seconds to wait for an available connection.")]
		[DefaultValue(60)]
		[DisplayName("Pool Wait Time")]
		[RefreshProperties(RefreshProperties.All)]
		public int PoolWaitTime {
			get {
				int value = _PoolWaitTime;
				
				return value;
			}
			set {
				_PoolWaitTime = value;
				SetValue("Pool Wait Time", value);
			}
		}
		
		/// <summary>
		/// Six candidate names accompany the converter. As with the other candidate-backed
		/// properties, the setter stores whatever string arrives.
		/// </summary>
		[Category("Proxy")]
		[TypeConverter(typeof(SalesforceConnectionStringBuilderConverter))]
		[CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
		[Description("The authentication type to use to authenticate to the ProxyServer proxy.")]
		[DefaultValue("BASIC")]
		[DisplayName("Proxy Auth Scheme")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyAuthScheme {
			get {
				string value = _ProxyAuthScheme;
				
				return value;
			}
			set {
				_ProxyAuthScheme = value;
				SetValue("Proxy Auth Scheme", value);
			}
		}
		
		/// <summary>
		/// Defaults to true. The precedence over the other proxy settings that the description
		/// claims is not implemented in this accessor, which only stores the flag.
		/// </summary>
		[Category("Proxy")]
		[Description("This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
		[DefaultValue(true)]
		[DisplayName("Proxy Auto Detect")]
		[RefreshProperties(RefreshProperties.All)]
		public bool ProxyAutoDetect {
			get {
				bool value = _ProxyAutoDetect;
				
				return value;
			}
			set {
				_ProxyAutoDetect = value;
				SetValue("Proxy Auto Detect", value);
			}
		}
		
		/// <summary>
		/// The semicolon-separated list stays one string here. Splitting it into hosts is not done
		/// in this setter.
		/// </summary>
		[Category("Proxy")]
		[Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
		[DefaultValue("")]
		[DisplayName("Proxy Exceptions")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyExceptions {
			get {
				string value = _ProxyExceptions;
				
				return value;
			}
			set {
				_ProxyExceptions = value;
				SetValue("Proxy Exceptions", value);
			}
		}
		
		/// <summary>
		/// Masked in grids. The value is stored and forwarded as plain text.
		/// </summary>
		[Category("Proxy")]
		[PasswordPropertyText(true)]
		[Description("A password to be used to authenticate to the ProxyServer proxy.")]
		[DefaultValue("")]
		[DisplayName("Proxy Password")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyPassword {
			get {
				string value = _ProxyPassword;
				
				return value;
			}
			set {
				_ProxyPassword = value;
				SetValue("Proxy Password", value);
			}
		}
		
		/// <summary>
		/// Declared as int with default 80. No check against the valid TCP port range is made in
		/// this setter.
		/// </summary>
		[Category("Proxy")]
		[Description("The TCP port the ProxyServer proxy is running on.")]
		[DefaultValue(80)]
		[DisplayName("Proxy Port")]
		[RefreshProperties(RefreshProperties.All)]
		public int ProxyPort {
			get {
				int value = _ProxyPort;
				
				return value;
			}
			set {
				_ProxyPort = value;
				SetValue("Proxy Port", value);
			}
		}
		
		/// <summary>
		/// Host name or address is kept as raw text keyed "Proxy Server".
		/// </summary>
		[Category("Proxy")]
		[Description("The hostname or IP address of a proxy to route HTTP traffic through.")]
		[DefaultValue("")]
		[DisplayName("Proxy Server")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyServer {
			get {
				string value = _ProxyServer;
				
				return value;
			}
			set {
				_ProxyServer = value;
				SetValue("Proxy Server", value);
			}
		}
		
		/// <summary>
		/// Four candidate names (AUTO, ALWAYS, NEVER, TUNNEL), with AUTO as the designer default.
		/// </summary>
		[Category("Proxy")]
		[TypeConverter(typeof(SalesforceConnectionStringBuilderConverter))]
		[CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
		[Description("The SSL type to use when connecting to the ProxyServer proxy.")]
		[DefaultValue("AUTO")]
		[DisplayName("Proxy SSL Type")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxySSLType {
			get {
				string value = _ProxySSLType;
				
				return value;
			}
			set {
				_ProxySSLType = value;
				SetValue("Proxy SSL Type", value);
			}
		}
		
		/// <summary>
		/// Plain string pass-through keyed "Proxy User".
		/// </summary>
		[Category("Proxy")]
		[Description("A user name to be used to authenticate to the ProxyServer proxy.")]
		[DefaultValue("")]
		[DisplayName("Proxy User")]
		[RefreshProperties(RefreshProperties.All)]
		public string ProxyUser {
			get {
				string value = _ProxyUser;
				
				return value;
			}
			set {
				_ProxyUser = value;
				SetValue("Proxy User", value);
			}
		}
		
		/// <summary>
		/// Declared as a string despite the yes/no wording of its description, so its content is
		/// not interpreted here.
		/// </summary>
		[Category("")]
		[Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
		[DefaultValue("")]
		[DisplayName("Pseudo Columns")]
		[RefreshProperties(RefreshProperties.All)]
		public string PseudoColumns {
			get {
				string value = _PseudoColumns;
				
				return value;
			}
			set {
				_PseudoColumns = value;
				SetValue("Pseudo Columns", value);
			}
		}
		
		/// <summary>
		/// Only stores the flag. Enforcing read-only access happens wherever this value is
		/// consumed, not in this accessor.
		/// </summary>
		[Category("")]
		[Description("You can use this property to enforce read-only access to Salesforce from the provider.")]
		[DefaultValue(false)]
		[DisplayName("Readonly")]
		[RefreshProperties(RefreshProperties.All)]
		public bool Readonly {
			get {
				bool value = _Readonly;
				
				return value;
			}
			set {
				_Readonly = value;
				SetValue("Readonly", value);
			}
		}
		
		/// <summary>
		/// Stored unchanged under the keyword "RTK", which is also its DisplayName.
		/// </summary>
		[Category("")]
		[Description("The runtime key used for licensing.")]
		[DefaultValue("")]
		[DisplayName("RTK")]
		[RefreshProperties(RefreshProperties.All)]
		public string RTK {
			get {
				string value = _RTK;
				
				return value;
			}
			set {
				_RTK = value;
				SetValue("RTK", value);
			}
		}
		
		/// <summary>
		/// Grouped with User and Password under Authentication and carries MyBrowsable, but it has
		/// no PasswordPropertyText, so a grid shows it unmasked.
		/// </summary>
		[MyBrowsable]
		[Category("Authentication")]
		[Description("The security token used to authenticate access to the Salesforce account.")]
		[DefaultValue("")]
		[DisplayName("Security Token")]
		[RefreshProperties(RefreshProperties.All)]
		public string SecurityToken {
			get {
				string value = _SecurityToken;
				
				return value;
			}
			set {
				_SecurityToken = value;
				SetValue("Security Token", value);
			}
		}
	
		/// <summary>
		/// Defaults to true, so a designer treats false as the non-default value worth
		/// highlighting.
		/// </summary>
		[Category("")]
		[Description("A boolean determining if server side aggregation should be used.")]
		[DefaultValue(true)]
		[DisplayName("Server Side Aggregation")]
		[RefreshProperties(RefreshProperties.All)]
		public bool ServerSideAggregation {
			get {
				bool value = _ServerSideAggregation;
				
				return value;
			}
			set {
				_ServerSideAggregation = value;
				SetValue("Server Side Aggregation", value);
			}
		}
		
		/// <summary>
		/// Minutes are held as a string with default "10", unlike Timeout, which is an int. Text
		/// such as "abc" is accepted here.
		/// </summary>
		[Category("")]
		[Description("The time in minutes for which a Salesforce login session is reused.")]
		[DefaultValue("10")]
		[DisplayName("Session Timeout")]
		[RefreshProperties(RefreshProperties.All)]
		public string SessionTimeout {
			get {
				string value = _SessionTimeout;
				
				return value;
			}
			set {
				_SessionTimeout = value;
				SetValue("Session Timeout", value);
			}
		}
		
		/// <summary>
		/// Flag pass-through keyed "Skip Formula Fields".
		/// </summary>
		[Category("")]
		[Description("Set to true if formula fields should be skipped when listing columns.")]
		[DefaultValue(false)]
		[DisplayName("Skip Formula Fields")]
		[RefreshProperties(RefreshProperties.All)]
		public bool SkipFormulaFields {
			get {
				bool value = _SkipFormulaFields;
				
				return value;
			}
			set {
				_SkipFormulaFields = value;
				SetValue("Skip Formula Fields", value);
			}
		}
		
		/// <summary>
		/// MultilineStringEditor lets a grid user enter multi-line certificate text. The whole text
		/// is stored as one string.
		/// </summary>
		[Category("SSL")]
		[Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
		[DefaultValue("")]
		[DisplayName("SSL Server Cert")]
		[RefreshProperties(RefreshProperties.All)]
		public string SSLServerCert {
			get {
				string value = _SSLServerCert;
				
				return value;
			}
			set {
				_SSLServerCert = value;
				SetValue("SSL Server Cert", value);
			}
		}
		
		/// <summary>
		/// SSO endpoint kept as raw text. No URL check happens here.
		/// </summary>
		[Category("SSO")]
		[Description("The url used for consuming the SAML response and exchanging it with Salesforce specific credentials.")]
		[DefaultValue("")]
		[DisplayName("SSO Exchange Url")]
		[RefreshProperties(RefreshProperties.All)]
		public string SSOExchangeUrl {
			get {
				string value = _SSOExchangeUrl;
				
				return value;
			}
			set {
				_SSOExchangeUrl = value;
				SetValue("SSO Exchange Url", value);
			}
		}
		
		/// <summary>
		/// Stored and forwarded unchanged under "SSO Login URL".
		/// </summary>
		[Category("SSO")]
		[Description("The identity provider's login URL.")]
		[DefaultValue("")]
		[DisplayName("SSO Login URL")]
		[RefreshProperties(RefreshProperties.All)]
		public string SSOLoginURL {
			get {
				string value = _SSOLoginURL;
				
				return value;
			}
			set {
				_SSOLoginURL = value;
				SetValue("SSO Login URL", value);
			}
		}
		
		/// <summary>
		/// The semicolon-separated properties stay one string. No parsing happens in this setter.
		/// </summary>
		[Category("SSO")]
		[Description("Additional properties required to connect to the identity provider in a semicolon-separated list.")]
		[DefaultValue("")]
		[DisplayName("SSO Properties")]
		[RefreshProperties(RefreshProperties.All)]
		public string SSOProperties {
			get {
				string value = _SSOProperties;
				
				return value;
			}
			set {
				_SSOProperties = value;
				SetValue("SSO Properties", value);
			}
		}
		
		/// <summary>
		/// Defaults to true. This accessor only records the flag.
		/// </summary>
		[Category("")]
		[Description("This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.")]
		[DefaultValue(true)]
		[DisplayName("Support Enhanced SQL")]
		[RefreshProperties(RefreshProperties.All)]
		public bool SupportEnhancedSQL {
			get {
				bool value = _SupportEnhancedSQL;
				
				return value;
			}
			set {
				_SupportEnhancedSQL = value;
				SetValue("Support Enhanced SQL", value);
			}
		}
		
		/// <summary>
		/// The comma list such as TableA,TableB,TableC is stored as one string. An empty string is
		/// the declared default.
		/// </summary>
		[Category("Schema")]
		[Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
		[DefaultValue("")]
		[DisplayName("Tables")]
		[RefreshProperties(RefreshProperties.All)]
		public string Tables {
			get {
				string value = _Tables;
				
				return value;
			}
			set {
				_Tables = value;
				SetValue("Tables", value);
			}
		}
		
		/// <summary>
		/// Any int is accepted, and zero or a negative value passes through unchecked.
		/// </summary>
		[Category("")]
		[Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
		[DefaultValue(60)]
		[DisplayName("Timeout")]
		[RefreshProperties(RefreshProperties.All)]
		public int Timeout {
			get {
				int value = _Timeout;
				
				return value;
			}
			set {
				_Timeout = value;
				SetValue("Timeout", value);
			}
		}
	
		/// <summary>
		/// Flag only. WaitForBulkResults reads nothing from it here.
		/// </summary>
		[Category("BulkAPI")]
		[Description("Whether to use the synchronous SOAP API or the asynchronous Bulk API.")]
		[DefaultValue(false)]
		[DisplayName("Use Bulk API")]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseBulkAPI {
			get {
				bool value = _UseBulkAPI;
				
				return value;
			}
			set {
				_UseBulkAPI = value;
				SetValue("Use Bulk API", value);
			}
		}
	
		/// <summary>
		/// Whether pooling actually uses the Pool* values depends on code that reads these
		/// properties, not on this setter.
		/// </summary>
		[Category("")]
		[Description("This property enables connection pooling.")]
		[DefaultValue(false)]
		[DisplayName("Use Connection Pooling")]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseConnectionPooling {
			get {
				bool value = _UseConnectionPooling;
				
				return value;
			}
			set {
				_UseConnectionPooling = value;
				SetValue("Use Connection Pooling", value);
			}
		}
		
		/// <summary>
		/// Flag pass-through keyed "Use Display Names".
		/// </summary>
		[Category("")]
		[Description("Boolean determining if the display names for the columns should be used instead of the API names.")]
		[DefaultValue(false)]
		[DisplayName("Use Display Names")]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseDisplayNames {
			get {
				bool value = _UseDisplayNames;
				
				return value;
			}
			set {
				_UseDisplayNames = value;
				SetValue("Use Display Names", value);
			}
		}
		
		/// <summary>
		/// Account name is stored as given. It is not combined with Password or SecurityToken in
		/// this accessor.
		/// </summary>
		[MyBrowsable]
		[Category("Authentication")]
		[Description("The Salesforce user account used to authenticate.")]
		[DefaultValue("")]
		[DisplayName("User")]
		[RefreshProperties(RefreshProperties.All)]
		public string User {
			get {
				string value = _User;
				
				return value;
			}
			set {
				_User = value;
				SetValue("User", value);
			}
		}

		/// <summary>
		/// Defaults to false. Switching it only updates the field and the keyword value.
		/// </summary>
		[MyBrowsable]
		[Category("Authentication")]
		[Description("A boolean determining if the connection should be made to a Salesforce sandbox account.")]
		[DefaultValue(false)]
		[DisplayName("Use Sandbox")]
		[RefreshProperties(RefreshProperties.All)]
		public bool UseSandbox {
			get {
				bool value = _UseSandbox;
				
				return value;
			}
			set {
				_UseSandbox = value;
				SetValue("Use Sandbox", value);
			}
		}
		
		/// <summary>
		/// Verbosity is held as a string with default "1", so a value such as "5" or "high" is
		/// stored without parsing.
		/// </summary>
		[Category("Logging")]
		[Description("The verbosity level that determines the amount of detail included in the log file.")]
		[DefaultValue("1")]
		[DisplayName("Verbosity")]
		[RefreshProperties(RefreshProperties.All)]
		public string Verbosity {
			get {
				string value = _Verbosity;
				
				return value;
			}
			set {
				_Verbosity = value;
				SetValue("Verbosity", value);
			}
		}
		
		/// <summary>
		/// Same single-string comma list pattern as Tables, keyed "Views".
		/// </summary>
		[Category("Schema")]
		[Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
		[DefaultValue("")]
		[DisplayName("Views")]
		[RefreshProperties(RefreshProperties.All)]
		public string Views {
			get {
				string value = _Views;
				
				return value;
			}
			set {
				_Views = value;
				SetValue("Views", value);
			}
		}
		
		/// <summary>
		/// The description ties this to UseBulkAPI, but nothing in this accessor checks UseBulkAPI.
		/// Both flags are stored independently.
		/// </summary>
		[Category("BulkAPI")]
		[Description("Whether to wait for bulk results when using the asynchronous API. Only active when UseBulkAPI is true.")]
		[DefaultValue(false)]
		[DisplayName("Wait For Bulk Results")]
		[RefreshProperties(RefreshProperties.All)]
		public bool WaitForBulkResults {
			get {
				bool value = _WaitForBulkResults;
				
				return value;
			}
			set {
				_WaitForBulkResults = value;
				SetValue("Wait For Bulk Results", value);
			}
		}
	
		/// <summary>
		/// The string indexer lets callers read or write any setting by keyword instead of by
		/// property. An unknown keyword throws rather than yielding null.
		/// </summary>
		public override object this[string key] {
			get {
				// Initialised only because it is an out argument. On a miss its value is never
				// returned.
				object value = null;
				if(TryGetValue(key, out value)) {
					return value;
				} else {
					// InvalidKeyword builds the exception and this line throws it, so get never
					// returns a value for an unrecognised key.
					throw InvalidKeyword(key);
				}
			}
			set {
				// TrySetValue returning false is treated as an unknown keyword. A true result
				// means the key was accepted and nothing further happens here.
				if(!TrySetValue(key, value)) {
					throw InvalidKeyword(key);
				}
			}
		}		
	}
}
