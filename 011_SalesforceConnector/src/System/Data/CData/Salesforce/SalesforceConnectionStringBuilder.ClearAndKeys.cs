/*
 * Resets the connection string builder to its default settings and reports the fixed set of
 * keywords it recognizes. Clear writes a hard-coded default into every typed backing field, drops
 * any stored undocumented properties, and then empties the base class's key/value dictionary. Keys
 * builds its keyword list on first access, caches it in _validKeyWords and returns that same
 * cached list on later calls. The keyword list is not tied to what the builder currently holds,
 * and Clear leaves the cache untouched, so Keys returns the same names before and after a reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Data.CData.Salesforce {
	public partial class SalesforceConnectionStringBuilder  : System.Data.Common.DbConnectionStringBuilder {
		/// <summary>
		/// Restore the object to its default state.
		/// </summary>
		public override void Clear() {
			// The defaults assigned below run in the same alphabetical order as the keyword list
			// in Keys, so a property's reset value and its keyword sit at matching positions in
			// the two lists.
			_AllOrNone = false;
			_APIVersion = "53.0";
			_ArchiveMode = false;
			_AuthScheme = "Auto";
			_AutoCache = false;
			_BrowsableSchemas = "";
			_BulkAPIConcurrencyMode = "Serial";
			// Some numeric-looking settings use int fields, such as this one, while others use
			// string fields holding digits, such as the polling interval and timeout just below; a
			// new default must match its field's type.
			_BulkPageSize = 2000;
			_BulkPollingInterval = "500";
			_BulkQueryTimeout = "25";
			_CacheConnection = "";
			_CacheLocation = "%APPDATA%\\CData\\Salesforce Data Provider";
			_CacheMetadata = false;
			_CacheProvider = "";
			_CacheTolerance = 600;
			_CallbackURL = "http://localhost:33333";
			_ConnectionLifeTime = 0;
			_ContinueOnAlterException = false;
			_CredentialsLocation = "%APPDATA%\\CData\\Salesforce Data Provider\\CredentialsFile.txt";
			_FilterScope = "None";
			_FirewallPassword = "";
			_FirewallPort = 0;
			_FirewallServer = "";
			_FirewallType = "NONE";
			_FirewallUser = "";
			_IncludeMetadataDescription = "NONE";
			_InitiateOAuth = "OFF";
			_Location = "%APPDATA%\\CData\\Salesforce Data Provider\\Schema";
			_Logfile = "";
			_LoginURL = "";
			_LogModules = "";
			// Both this field and _MaxRows are reset to -1 rather than 0, so code comparing
			// against the default must test for -1.
			_MaxLogFileCount = -1;
			_MaxLogFileSize = "100MB";
			_MaxRows = -1;
			_OAuthAccessToken = "";
			_OAuthAccessTokenURL = "";
			_OAuthAuthorizationURL = "";
			_OAuthClientId = "";
			_OAuthClientSecret = "";
			_OAuthExpiresIn = "";
			_OAuthGrantType = "CODE";
			_OAuthJWTCert = "";
			_OAuthJWTCertPassword = "";
			_OAuthJWTCertSubject = "*";
			_OAuthJWTCertType = "USER";
			_OAuthJWTIssuer = "";
			_OAuthJWTSubject = "";
			_OAuthRefreshToken = "";
			_OAuthServerURL = "";
			_OAuthSettingsLocation = "%APPDATA%\\CData\\Salesforce Data Provider\\OAuthSettings.txt";
			_OAuthTokenTimestamp = "";
			_OAuthVerifier = "";
			_Offline = false;
			_Other = "";
			_Password = "";
			_PoolIdleTimeout = 60;
			_PoolMaxSize = 100;
			_PoolMinSize = 1;
			_PoolWaitTime = 60;
			_ProxyAuthScheme = "BASIC";
			// Only three booleans default to true: this one, _ServerSideAggregation and
			// _SupportEnhancedSQL. All the other boolean settings reset to false.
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
			_SecurityToken = "";
			_ServerSideAggregation = true;
			_SessionTimeout = "10";
			_SkipFormulaFields = false;
			_SSLServerCert = "";
			_SSOExchangeUrl = "";
			_SSOLoginURL = "";
			_SSOProperties = "";
			_SupportEnhancedSQL = true;
			_Tables = "";
			_Timeout = 60;
			_UseBulkAPI = false;
			_UseConnectionPooling = false;
			_UseDisplayNames = false;
			_User = "";
			_UseSandbox = false;
			_Verbosity = "1";
			_Views = "";
			_WaitForBulkResults = false;
		  // Extra properties that have no typed field are discarded entirely by setting the holder
		  // to null, rather than emptying it.
		  _undocumentedProperties = null;
		  // Clearing the base dictionary after the fields are reset empties the stored key/value
		  // pairs. Without this call the typed fields would show defaults while ConnectionString
		  // still carried the old pairs. For example, after "Timeout=120" was set, _Timeout
		  // returns to 60 above and the "Timeout" entry is removed here.
		  base.Clear();
		}

    /// <summary>
    /// Overrides the base Keys, which lists only the keys currently set. This version always
    /// returns every recognized keyword, whether or not a value has been assigned.
    /// </summary>
    public override ICollection Keys {
      get {
        // The list is built once, on the first call; every later call skips straight to returning
        // the cached collection.
        if (_validKeyWords == null) {
          List<string> keyWords = new List<string>();
          // Keywords use spaced, human-readable forms in the same order as the fields reset in
          // Clear. Adding a setting means adding it both here and in Clear.
          keyWords.Add("All Or None");
          keyWords.Add("API Version");
          keyWords.Add("Archive Mode");
          keyWords.Add("Auth Scheme");
          keyWords.Add("Auto Cache");
          keyWords.Add("Browsable Schemas");
          keyWords.Add("Bulk API Concurrency Mode");
          keyWords.Add("Bulk Page Size");
          keyWords.Add("Bulk Polling Interval");
          keyWords.Add("Bulk Query Timeout");
          keyWords.Add("Cache Connection");
          keyWords.Add("Cache Location");
          keyWords.Add("Cache Metadata");
          keyWords.Add("Cache Provider");
          keyWords.Add("Cache Tolerance");
          keyWords.Add("Callback URL");
          keyWords.Add("Connection Life Time");
          keyWords.Add("Continue On Alter Exception");
          keyWords.Add("Credentials Location");
          keyWords.Add("Filter Scope");
          keyWords.Add("Firewall Password");
          keyWords.Add("Firewall Port");
          keyWords.Add("Firewall Server");
          keyWords.Add("Firewall Type");
          keyWords.Add("Firewall User");
          keyWords.Add("Include Metadata Description");
          keyWords.Add("Initiate OAuth");
          keyWords.Add("Location");
          keyWords.Add("Logfile");
          keyWords.Add("Login URL");
          keyWords.Add("Log Modules");
          keyWords.Add("Max Log File Count");
          keyWords.Add("Max Log File Size");
          keyWords.Add("Max Rows");
          keyWords.Add("OAuth Access Token");
          keyWords.Add("OAuth Access Token URL");
          keyWords.Add("OAuth Authorization URL");
          keyWords.Add("OAuth Client Id");
          keyWords.Add("OAuth Client Secret");
          keyWords.Add("OAuth Expires In");
          keyWords.Add("OAuth Grant Type");
          keyWords.Add("OAuth JWT Cert");
          keyWords.Add("OAuth JWT Cert Password");
          keyWords.Add("OAuth JWT Cert Subject");
          keyWords.Add("OAuth JWT Cert Type");
          keyWords.Add("OAuth JWT Issuer");
          keyWords.Add("OAuth JWT Subject");
          keyWords.Add("OAuth Refresh Token");
          keyWords.Add("OAuth Server URL");
          keyWords.Add("OAuth Settings Location");
          keyWords.Add("OAuth Token Timestamp");
          keyWords.Add("OAuth Verifier");
          keyWords.Add("Offline");
          keyWords.Add("Other");
          keyWords.Add("Password");
          keyWords.Add("Pool Idle Timeout");
          keyWords.Add("Pool Max Size");
          keyWords.Add("Pool Min Size");
          keyWords.Add("Pool Wait Time");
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
          keyWords.Add("Security Token");
          keyWords.Add("Server Side Aggregation");
          keyWords.Add("Session Timeout");
          keyWords.Add("Skip Formula Fields");
          keyWords.Add("SSL Server Cert");
          keyWords.Add("SSO Exchange Url");
          keyWords.Add("SSO Login URL");
          keyWords.Add("SSO Properties");
          keyWords.Add("Support Enhanced SQL");
          keyWords.Add("Tables");
          keyWords.Add("Timeout");
          keyWords.Add("Use Bulk API");
          keyWords.Add("Use Connection Pooling");
          keyWords.Add("Use Display Names");
          keyWords.Add("User");
          keyWords.Add("Use Sandbox");
          keyWords.Add("Verbosity");
          keyWords.Add("Views");
          keyWords.Add("Wait For Bulk Results");
          // Wrapping the array in a ReadOnlyCollection keeps callers from adding or removing
          // entries in the shared cached list.
          _validKeyWords = new ReadOnlyCollection<string>((string[])keyWords.ToArray());
        }
        // Callers receive the cached instance itself, not a fresh copy.
        return _validKeyWords;
		}
		}
	}
}
