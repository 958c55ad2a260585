/*
 * Reports whether a keyword names a connection property of the OData connection string builder,
 * overriding the DbConnectionStringBuilder check. The method compares the keyword through the
 * class's _comparer field against a fixed list of property names, each in a compact form and a
 * spaced form. If any comparison returns 0, the answer is true. Only a keyword that matches none
 * of them is passed to base.ContainsKey. That base call decides by the keys the base builder
 * currently stores.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Reflection.Emit;

namespace System.Data.CData.OData {
	/// <summary>
	///  Provides a simple way to create and manage the contents of connection strings used by the ODataConnection class.
	/// </summary>
	public partial class ODataConnectionStringBuilder : DbConnectionStringBuilder {
		/// <summary>
		/// Determines whether the ODataConnectionStringBuilder contains a specific key.
		/// </summary>
		/// <param name="keyword">The key to locate in the ODataConnectionStringBuilder.</param>
		/// <returns>true if the ODataConnectionStringBuilder contains an entry with the specified key; otherwise false.</returns>
		public override bool ContainsKey(string keyword) {
			// A listed name yields true without consulting any stored value, so ContainsKey("Proxy
			// Port") is true even on an empty builder: the ProxyPort comparison is nonzero, the
			// "Proxy Port" comparison returns 0, and the || chain stops before base.ContainsKey.
			// An unlisted keyword such as "Foo" fails every comparison, so base.ContainsKey("Foo")
			// alone decides the result, which is true only if a "Foo" entry has been stored. Each
			// || stops at the first zero, so earlier entries are checked first. A property name
			// left out of this list, in either spelling, is reported only when the base builder
			// holds a matching key.
			return _comparer.Compare(keyword, "AuthKey")==0 || _comparer.Compare(keyword, "Auth Key")==0|| 
				_comparer.Compare(keyword, "AuthScheme")==0 || _comparer.Compare(keyword, "Auth Scheme")==0|| 
				_comparer.Compare(keyword, "AuthToken")==0 || _comparer.Compare(keyword, "Auth Token")==0|| 
				_comparer.Compare(keyword, "AutoCache")==0 || _comparer.Compare(keyword, "Auto Cache")==0|| 
				_comparer.Compare(keyword, "AzureADTenant")==0 || _comparer.Compare(keyword, "Azure AD Tenant")==0|| 
				_comparer.Compare(keyword, "AzureResource")==0 || _comparer.Compare(keyword, "Azure Resource")==0|| 
				_comparer.Compare(keyword, "AzureTenant")==0 || _comparer.Compare(keyword, "Azure Tenant")==0|| 
				_comparer.Compare(keyword, "BrowsableSchemas")==0 || _comparer.Compare(keyword, "Browsable Schemas")==0|| 
				_comparer.Compare(keyword, "CacheConnection")==0 || _comparer.Compare(keyword, "Cache Connection")==0|| 
				_comparer.Compare(keyword, "CacheLocation")==0 || _comparer.Compare(keyword, "Cache Location")==0|| 
				_comparer.Compare(keyword, "CacheMetadata")==0 || _comparer.Compare(keyword, "Cache Metadata")==0|| 
				_comparer.Compare(keyword, "CacheProvider")==0 || _comparer.Compare(keyword, "Cache Provider")==0|| 
				_comparer.Compare(keyword, "CacheTolerance")==0 || _comparer.Compare(keyword, "Cache Tolerance")==0|| 
				_comparer.Compare(keyword, "CallbackURL")==0 || _comparer.Compare(keyword, "Callback URL")==0|| 
				_comparer.Compare(keyword, "ConnectionLifeTime")==0 || _comparer.Compare(keyword, "Connection Life Time")==0|| 
				_comparer.Compare(keyword, "ContinueOnError")==0 || _comparer.Compare(keyword, "Continue On Error")==0|| 
				_comparer.Compare(keyword, "Cookies")==0 || _comparer.Compare(keyword, "Cookies")==0|| 
				_comparer.Compare(keyword, "CustomHeaders")==0 || _comparer.Compare(keyword, "Custom Headers")==0|| 
				_comparer.Compare(keyword, "CustomUrlParams")==0 || _comparer.Compare(keyword, "Custom Url Params")==0|| 
				_comparer.Compare(keyword, "DataFormat")==0 || _comparer.Compare(keyword, "Data Format")==0|| 
				_comparer.Compare(keyword, "EnableAtomicBatchOperations")==0 || _comparer.Compare(keyword, "Enable Atomic Batch Operations")==0|| 
				_comparer.Compare(keyword, "FeedURL")==0 || _comparer.Compare(keyword, "Feed URL")==0|| 
				_comparer.Compare(keyword, "FirewallPassword")==0 || _comparer.Compare(keyword, "Firewall Password")==0|| 
				_comparer.Compare(keyword, "FirewallPort")==0 || _comparer.Compare(keyword, "Firewall Port")==0|| 
				_comparer.Compare(keyword, "FirewallServer")==0 || _comparer.Compare(keyword, "Firewall Server")==0|| 
				_comparer.Compare(keyword, "FirewallType")==0 || _comparer.Compare(keyword, "Firewall Type")==0|| 
				_comparer.Compare(keyword, "FirewallUser")==0 || _comparer.Compare(keyword, "Firewall User")==0|| 
				_comparer.Compare(keyword, "IncludeNavigationParentColumns")==0 || _comparer.Compare(keyword, "Include Navigation Parent Columns")==0|| 
				_comparer.Compare(keyword, "IncludeReferenceColumn")==0 || _comparer.Compare(keyword, "Include Reference Column")==0|| 
				_comparer.Compare(keyword, "InitiateOAuth")==0 || _comparer.Compare(keyword, "Initiate OAuth")==0|| 
				_comparer.Compare(keyword, "KerberosKDC")==0 || _comparer.Compare(keyword, "Kerberos KDC")==0|| 
				_comparer.Compare(keyword, "KerberosKeytabFile")==0 || _comparer.Compare(keyword, "Kerberos Keytab File")==0|| 
				_comparer.Compare(keyword, "KerberosRealm")==0 || _comparer.Compare(keyword, "Kerberos Realm")==0|| 
				_comparer.Compare(keyword, "KerberosServiceKDC")==0 || _comparer.Compare(keyword, "Kerberos Service KDC")==0|| 
				_comparer.Compare(keyword, "KerberosServiceRealm")==0 || _comparer.Compare(keyword, "Kerberos Service Realm")==0|| 
				_comparer.Compare(keyword, "KerberosSPN")==0 || _comparer.Compare(keyword, "Kerberos SPN")==0|| 
				_comparer.Compare(keyword, "KerberosTicketCache")==0 || _comparer.Compare(keyword, "Kerberos Ticket Cache")==0|| 
				_comparer.Compare(keyword, "Location")==0 || _comparer.Compare(keyword, "Location")==0|| 
				_comparer.Compare(keyword, "Logfile")==0 || _comparer.Compare(keyword, "Logfile")==0|| 
				_comparer.Compare(keyword, "LogModules")==0 || _comparer.Compare(keyword, "Log Modules")==0|| 
				_comparer.Compare(keyword, "MaxLogFileCount")==0 || _comparer.Compare(keyword, "Max Log File Count")==0|| 
				_comparer.Compare(keyword, "MaxLogFileSize")==0 || _comparer.Compare(keyword, "Max Log File Size")==0|| 
				_comparer.Compare(keyword, "MaxRows")==0 || _comparer.Compare(keyword, "Max Rows")==0|| 
				_comparer.Compare(keyword, "NavigationPropertiesAsViews")==0 || _comparer.Compare(keyword, "Navigation Properties As Views")==0|| 
				_comparer.Compare(keyword, "OAuthAccessToken")==0 || _comparer.Compare(keyword, "OAuth Access Token")==0|| 
				_comparer.Compare(keyword, "OAuthAccessTokenSecret")==0 || _comparer.Compare(keyword, "OAuth Access Token Secret")==0|| 
				_comparer.Compare(keyword, "OAuthAccessTokenURL")==0 || _comparer.Compare(keyword, "OAuth Access Token URL")==0|| 
				_comparer.Compare(keyword, "OAuthAuthorizationURL")==0 || _comparer.Compare(keyword, "OAuth Authorization URL")==0|| 
				_comparer.Compare(keyword, "OAuthClientId")==0 || _comparer.Compare(keyword, "OAuth Client Id")==0|| 
				_comparer.Compare(keyword, "OAuthClientSecret")==0 || _comparer.Compare(keyword, "OAuth Client Secret")==0|| 
				_comparer.Compare(keyword, "OAuthGrantType")==0 || _comparer.Compare(keyword, "OAuth Grant Type")==0|| 
				_comparer.Compare(keyword, "OAuthIncludeCallbackURL")==0 || _comparer.Compare(keyword, "OAuth Include Callback URL")==0|| 
				_comparer.Compare(keyword, "OAuthParams")==0 || _comparer.Compare(keyword, "OAuth Params")==0|| 
				_comparer.Compare(keyword, "OAuthPasswordGrantMode")==0 || _comparer.Compare(keyword, "OAuth Password Grant Mode")==0|| 
				_comparer.Compare(keyword, "OAuthRefreshToken")==0 || _comparer.Compare(keyword, "OAuth Refresh Token")==0|| 
				_comparer.Compare(keyword, "OAuthRefreshTokenURL")==0 || _comparer.Compare(keyword, "OAuth Refresh Token URL")==0|| 
				_comparer.Compare(keyword, "OAuthRequestTokenURL")==0 || _comparer.Compare(keyword, "OAuth Request Token URL")==0|| 
				_comparer.Compare(keyword, "OAuthSettingsLocation")==0 || _comparer.Compare(keyword, "OAuth Settings Location")==0|| 
				_comparer.Compare(keyword, "OAuthVerifier")==0 || _comparer.Compare(keyword, "OAuth Verifier")==0|| 
				_comparer.Compare(keyword, "OAuthVersion")==0 || _comparer.Compare(keyword, "OAuth Version")==0|| 
				_comparer.Compare(keyword, "ODataVersion")==0 || _comparer.Compare(keyword, "OData Version")==0|| 
				_comparer.Compare(keyword, "Offline")==0 || _comparer.Compare(keyword, "Offline")==0|| 
				_comparer.Compare(keyword, "Other")==0 || _comparer.Compare(keyword, "Other")==0|| 
				_comparer.Compare(keyword, "Pagesize")==0 || _comparer.Compare(keyword, "Pagesize")==0|| 
				_comparer.Compare(keyword, "Password")==0 || _comparer.Compare(keyword, "Password")==0|| 
				_comparer.Compare(keyword, "PoolIdleTimeout")==0 || _comparer.Compare(keyword, "Pool Idle Timeout")==0|| 
				_comparer.Compare(keyword, "PoolMaxSize")==0 || _comparer.Compare(keyword, "Pool Max Size")==0|| 
				_comparer.Compare(keyword, "PoolMinSize")==0 || _comparer.Compare(keyword, "Pool Min Size")==0|| 
				_comparer.Compare(keyword, "PoolWaitTime")==0 || _comparer.Compare(keyword, "Pool Wait Time")==0|| 
				_comparer.Compare(keyword, "ProxyAuthScheme")==0 || _comparer.Compare(keyword, "Proxy Auth Scheme")==0|| 
				_comparer.Compare(keyword, "ProxyAutoDetect")==0 || _comparer.Compare(keyword, "Proxy Auto Detect")==0|| 
				_comparer.Compare(keyword, "ProxyExceptions")==0 || _comparer.Compare(keyword, "Proxy Exceptions")==0|| 
				_comparer.Compare(keyword, "ProxyPassword")==0 || _comparer.Compare(keyword, "Proxy Password")==0|| 
				_comparer.Compare(keyword, "ProxyPort")==0 || _comparer.Compare(keyword, "Proxy Port")==0|| 
				_comparer.Compare(keyword, "ProxyServer")==0 || _comparer.Compare(keyword, "Proxy Server")==0|| 
				_comparer.Compare(keyword, "ProxySSLType")==0 || _comparer.Compare(keyword, "Proxy SSL Type")==0|| 
				_comparer.Compare(keyword, "ProxyUser")==0 || _comparer.Compare(keyword, "Proxy User")==0|| 
				_comparer.Compare(keyword, "PseudoColumns")==0 || _comparer.Compare(keyword, "Pseudo Columns")==0|| 
				_comparer.Compare(keyword, "Readonly")==0 || _comparer.Compare(keyword, "Readonly")==0|| 
				_comparer.Compare(keyword, "RTK")==0 || _comparer.Compare(keyword, "RTK")==0|| 
				_comparer.Compare(keyword, "ServerTimeZone")==0 || _comparer.Compare(keyword, "Server Time Zone")==0|| 
				_comparer.Compare(keyword, "SharePointSSODomain")==0 || _comparer.Compare(keyword, "Share Point SSO Domain")==0|| 
				_comparer.Compare(keyword, "SharePointUseSSO")==0 || _comparer.Compare(keyword, "Share Point Use SSO")==0|| 
				_comparer.Compare(keyword, "SSLClientCert")==0 || _comparer.Compare(keyword, "SSL Client Cert")==0|| 
				_comparer.Compare(keyword, "SSLClientCertPassword")==0 || _comparer.Compare(keyword, "SSL Client Cert Password")==0|| 
				_comparer.Compare(keyword, "SSLClientCertSubject")==0 || _comparer.Compare(keyword, "SSL Client Cert Subject")==0|| 
				_comparer.Compare(keyword, "SSLClientCertType")==0 || _comparer.Compare(keyword, "SSL Client Cert Type")==0|| 
				_comparer.Compare(keyword, "SSLServerCert")==0 || _comparer.Compare(keyword, "SSL Server Cert")==0|| 
				_comparer.Compare(keyword, "StoredProceduresAsViews")==0 || _comparer.Compare(keyword, "Stored Procedures As Views")==0|| 
				_comparer.Compare(keyword, "SupportEnhancedSQL")==0 || _comparer.Compare(keyword, "Support Enhanced SQL")==0|| 
				_comparer.Compare(keyword, "SupportsExpand")==0 || _comparer.Compare(keyword, "Supports Expand")==0|| 
				_comparer.Compare(keyword, "SupportsFormulas")==0 || _comparer.Compare(keyword, "Supports Formulas")==0|| 
				_comparer.Compare(keyword, "Tables")==0 || _comparer.Compare(keyword, "Tables")==0|| 
				_comparer.Compare(keyword, "Timeout")==0 || _comparer.Compare(keyword, "Timeout")==0|| 
				_comparer.Compare(keyword, "URL")==0 || _comparer.Compare(keyword, "URL")==0|| 
				_comparer.Compare(keyword, "UseClientSidePaging")==0 || _comparer.Compare(keyword, "Use Client Side Paging")==0|| 
				_comparer.Compare(keyword, "UseConnectionPooling")==0 || _comparer.Compare(keyword, "Use Connection Pooling")==0|| 
				_comparer.Compare(keyword, "UseEtags")==0 || _comparer.Compare(keyword, "Use Etags")==0|| 
				_comparer.Compare(keyword, "User")==0 || _comparer.Compare(keyword, "User")==0|| 
				_comparer.Compare(keyword, "UseSimpleNames")==0 || _comparer.Compare(keyword, "Use Simple Names")==0|| 
				_comparer.Compare(keyword, "Verbosity")==0 || _comparer.Compare(keyword, "Verbosity")==0|| 
				_comparer.Compare(keyword, "Views")==0 || _comparer.Compare(keyword, "Views")==0|| 
				base.ContainsKey(keyword);
		}
	}
}
