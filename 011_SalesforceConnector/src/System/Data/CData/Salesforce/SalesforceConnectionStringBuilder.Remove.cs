/*
 * Removes a connection-string key and resets its typed backing field to a fixed default, so the
 * base builder's key/value store and the cached fields stay in step. Each known key name is
 * checked in turn with _comparer. base.Remove is called only when the name matches, and the method
 * returns at the first successful removal. A key outside this list is never passed to base.Remove,
 * so it stays in the builder and the method returns false. _comparer and every underscore field
 * belong to the rest of this partial class, which supplies them before Remove can run.
 */
using System;
using System.Data.Common;
using System.ComponentModel;
using System.Collections.Generic;
namespace System.Data.CData.Salesforce {
  public partial class SalesforceConnectionStringBuilder : DbConnectionStringBuilder {
    /// <summary>
    /// Because &amp;&amp; short-circuits, Compare runs first and base.Remove runs only for a name
    /// that compares equal (result 0). If that key was absent, base.Remove returns false, the field
    /// keeps its value and checking moves on, ending in false. Example: Remove("Bulk Page Size") on
    /// a builder holding it gives Compare 0 and base.Remove true, so _BulkPageSize becomes 2000 and
    /// the call returns true.
    /// </summary>
    public override bool Remove(string key) {
      // The field is assigned only after base.Remove reports success, so a failed removal never
      // changes a cached value.
      if((0 == _comparer.Compare("All Or None", key)) && base.Remove(key)) {
        _AllOrNone = false;
        return true;
      }
      if((0 == _comparer.Compare("API Version", key)) && base.Remove(key)) {
        // API Version is reset to the text "53.0" and not to a number, so anything that reads
        // _APIVersion after a removal gets that string.
        _APIVersion = "53.0";
        return true;
      }
      if((0 == _comparer.Compare("Archive Mode", key)) && base.Remove(key)) {
        _ArchiveMode = false;
        return true;
      }
      if((0 == _comparer.Compare("Auth Scheme", key)) && base.Remove(key)) {
        _AuthScheme = "Auto";
        return true;
      }
      if((0 == _comparer.Compare("Auto Cache", key)) && base.Remove(key)) {
        _AutoCache = false;
        return true;
      }
      if((0 == _comparer.Compare("Browsable Schemas", key)) && base.Remove(key)) {
        _BrowsableSchemas = "";
        return true;
      }
      if((0 == _comparer.Compare("Bulk API Concurrency Mode", key)) && base.Remove(key)) {
        _BulkAPIConcurrencyMode = "Serial";
        return true;
      }
      if((0 == _comparer.Compare("Bulk Page Size", key)) && base.Remove(key)) {
        // Bulk Page Size resets to the integer 2000. The two bulk settings that follow reset to
        // the strings "500" and "25" instead, so the bulk defaults are of mixed types.
        _BulkPageSize = 2000;
        return true;
      }
      if((0 == _comparer.Compare("Bulk Polling Interval", key)) && base.Remove(key)) {
        _BulkPollingInterval = "500";
        return true;
      }
      if((0 == _comparer.Compare("Bulk Query Timeout", key)) && base.Remove(key)) {
        _BulkQueryTimeout = "25";
        return true;
      }
      if((0 == _comparer.Compare("Cache Connection", key)) && base.Remove(key)) {
        _CacheConnection = "";
        return true;
      }
      if((0 == _comparer.Compare("Cache Location", key)) && base.Remove(key)) {
        // This path keeps the literal %APPDATA% token. Remove stores the text as written and
        // expands no environment variable.
        _CacheLocation = "%APPDATA%\\CData\\Salesforce Data Provider";
        return true;
      }
      if((0 == _comparer.Compare("Cache Metadata", key)) && base.Remove(key)) {
        _CacheMetadata = false;
        return true;
      }
      if((0 == _comparer.Compare("Cache Provider", key)) && base.Remove(key)) {
        _CacheProvider = "";
        return true;
      }
      if((0 == _comparer.Compare("Cache Tolerance", key)) && base.Remove(key)) {
        // Cache Tolerance returns to the integer 600, while the other cache fields around it reset
        // to empty strings or false.
        _CacheTolerance = 600;
        return true;
      }
      if((0 == _comparer.Compare("Callback URL", key)) && base.Remove(key)) {
        _CallbackURL = "http://localhost:33333";
        return true;
      }
      if((0 == _comparer.Compare("Connection Life Time", key)) && base.Remove(key)) {
        // Connection Life Time resets to 0, an integer like the pool and timeout values further
        // down.
        _ConnectionLifeTime = 0;
        return true;
      }
      if((0 == _comparer.Compare("Continue On Alter Exception", key)) && base.Remove(key)) {
        _ContinueOnAlterException = false;
        return true;
      }
      if((0 == _comparer.Compare("Credentials Location", key)) && base.Remove(key)) {
        // The credentials default is a file path under the same %APPDATA% folder used for Cache
        // Location, again stored unexpanded.
        _CredentialsLocation = "%APPDATA%\\CData\\Salesforce Data Provider\\CredentialsFile.txt";
        return true;
      }
      if((0 == _comparer.Compare("Filter Scope", key)) && base.Remove(key)) {
        _FilterScope = "None";
        return true;
      }
      if((0 == _comparer.Compare("Firewall Password", key)) && base.Remove(key)) {
        // Firewall credentials and server reset to empty strings, while Firewall Port resets to 0
        // and Firewall Type to the text "NONE".
        _FirewallPassword = "";
        return true;
      }
      if((0 == _comparer.Compare("Firewall Port", key)) && base.Remove(key)) {
        _FirewallPort = 0;
        return true;
      }
      if((0 == _comparer.Compare("Firewall Server", key)) && base.Remove(key)) {
        _FirewallServer = "";
        return true;
      }
      if((0 == _comparer.Compare("Firewall Type", key)) && base.Remove(key)) {
        // Firewall Type uses the upper-case string "NONE", while Filter Scope above uses "None".
        // Each default is stored exactly as written here.
        _FirewallType = "NONE";
        return true;
      }
      if((0 == _comparer.Compare("Firewall User", key)) && base.Remove(key)) {
        _FirewallUser = "";
        return true;
      }
      if((0 == _comparer.Compare("Include Metadata Description", key)) && base.Remove(key)) {
        _IncludeMetadataDescription = "NONE";
        return true;
      }
      if((0 == _comparer.Compare("Initiate OAuth", key)) && base.Remove(key)) {
        _InitiateOAuth = "OFF";
        return true;
      }
      if((0 == _comparer.Compare("Location", key)) && base.Remove(key)) {
        // The schema Location default is a third path under the same %APPDATA% folder, distinct
        // from the cache and credentials paths.
        _Location = "%APPDATA%\\CData\\Salesforce Data Provider\\Schema";
        return true;
      }
      if((0 == _comparer.Compare("Logfile", key)) && base.Remove(key)) {
        _Logfile = "";
        return true;
      }
      if((0 == _comparer.Compare("Login URL", key)) && base.Remove(key)) {
        _LoginURL = "";
        return true;
      }
      if((0 == _comparer.Compare("Log Modules", key)) && base.Remove(key)) {
        _LogModules = "";
        return true;
      }
      if((0 == _comparer.Compare("Max Log File Count", key)) && base.Remove(key)) {
        // Max Log File Count and Max Rows both reset to the integer -1, not 0.
        _MaxLogFileCount = -1;
        return true;
      }
      if((0 == _comparer.Compare("Max Log File Size", key)) && base.Remove(key)) {
        // Max Log File Size resets to a string that carries its unit, "100MB", so this field holds
        // text rather than a byte count.
        _MaxLogFileSize = "100MB";
        return true;
      }
      if((0 == _comparer.Compare("Max Rows", key)) && base.Remove(key)) {
        _MaxRows = -1;
        return true;
      }
      if((0 == _comparer.Compare("OAuth Access Token", key)) && base.Remove(key)) {
        _OAuthAccessToken = "";
        return true;
      }
      if((0 == _comparer.Compare("OAuth Access Token URL", key)) && base.Remove(key)) {
        _OAuthAccessTokenURL = "";
        return true;
      }
      if((0 == _comparer.Compare("OAuth Authorization URL", key)) && base.Remove(key)) {
        _OAuthAuthorizationURL = "";
        return true;
      }
      if((0 == _comparer.Compare("OAuth Client Id", key)) && base.Remove(key)) {
        _OAuthClientId = "";
        return true;
      }
      if((0 == _comparer.Compare("OAuth Client Secret", key)) && base.Remove(key)) {
        _OAuthClientSecret = "";
        return true;
      }
      if((0 == _comparer.Compare("OAuth Expires In", key)) && base.Remove(key)) {
        _OAuthExpiresIn = "";
        return true;
      }
      if((0 == _comparer.Compare("OAuth Grant Type", key)) && base.Remove(key)) {
        // OAuth Grant Type resets to "CODE", while the OAuth token, secret and URL fields around
        // it reset to empty strings.
        _OAuthGrantType = "CODE";
        return true;
      }
      if((0 == _comparer.Compare("OAuth JWT Cert", key)) && base.Remove(key)) {
        _OAuthJWTCert = "";
        return true;
      }
      if((0 == _comparer.Compare("OAuth JWT Cert Password", key)) && base.Remove(key)) {
        _OAuthJWTCertPassword = "";
        return true;
      }
      if((0 == _comparer.Compare("OAuth JWT Cert Subject", key)) && base.Remove(key)) {
        // The JWT certificate subject resets to "*" rather than empty, and the certificate type
        // resets to "USER".
        _OAuthJWTCertSubject = "*";
        return true;
      }
      if((0 == _comparer.Compare("OAuth JWT Cert Type", key)) && base.Remove(key)) {
        _OAuthJWTCertType = "USER";
        return true;
      }
      if((0 == _comparer.Compare("OAuth JWT Issuer", key)) && base.Remove(key)) {
        _OAuthJWTIssuer = "";
        return true;
      }
      if((0 == _comparer.Compare("OAuth JWT Subject", key)) && base.Remove(key)) {
        _OAuthJWTSubject = "";
        return true;
      }
      if((0 == _comparer.Compare("OAuth Refresh Token", key)) && base.Remove(key)) {
        _OAuthRefreshToken = "";
        return true;
      }
      if((0 == _comparer.Compare("OAuth Server URL", key)) && base.Remove(key)) {
        _OAuthServerURL = "";
        return true;
      }
      if((0 == _comparer.Compare("OAuth Settings Location", key)) && base.Remove(key)) {
        // The OAuth settings file default is another unexpanded %APPDATA% path in the same folder.
        _OAuthSettingsLocation = "%APPDATA%\\CData\\Salesforce Data Provider\\OAuthSettings.txt";
        return true;
      }
      if((0 == _comparer.Compare("OAuth Token Timestamp", key)) && base.Remove(key)) {
        _OAuthTokenTimestamp = "";
        return true;
      }
      if((0 == _comparer.Compare("OAuth Verifier", key)) && base.Remove(key)) {
        _OAuthVerifier = "";
        return true;
      }
      if((0 == _comparer.Compare("Offline", key)) && base.Remove(key)) {
        _Offline = false;
        return true;
      }
      if((0 == _comparer.Compare("Other", key)) && base.Remove(key)) {
        _Other = "";
        return true;
      }
      if((0 == _comparer.Compare("Password", key)) && base.Remove(key)) {
        // Password resets to an empty string, as do the security token, proxy password and
        // firewall password.
        _Password = "";
        return true;
      }
      if((0 == _comparer.Compare("Pool Idle Timeout", key)) && base.Remove(key)) {
        // Each pool key is reset on its own: removing Pool Max Size sets 100 without looking at
        // _PoolMinSize, and the reverse holds too.
        _PoolIdleTimeout = 60;
        return true;
      }
      if((0 == _comparer.Compare("Pool Max Size", key)) && base.Remove(key)) {
        _PoolMaxSize = 100;
        return true;
      }
      if((0 == _comparer.Compare("Pool Min Size", key)) && base.Remove(key)) {
        _PoolMinSize = 1;
        return true;
      }
      if((0 == _comparer.Compare("Pool Wait Time", key)) && base.Remove(key)) {
        _PoolWaitTime = 60;
        return true;
      }
      if((0 == _comparer.Compare("Proxy Auth Scheme", key)) && base.Remove(key)) {
        _ProxyAuthScheme = "BASIC";
        return true;
      }
      if((0 == _comparer.Compare("Proxy Auto Detect", key)) && base.Remove(key)) {
        // Proxy Auto Detect resets to true, so removing it sets the field to true. Server Side
        // Aggregation and Support Enhanced SQL also reset to true, while every other boolean here
        // resets to false.
        _ProxyAutoDetect = true;
        return true;
      }
      if((0 == _comparer.Compare("Proxy Exceptions", key)) && base.Remove(key)) {
        _ProxyExceptions = "";
        return true;
      }
      if((0 == _comparer.Compare("Proxy Password", key)) && base.Remove(key)) {
        _ProxyPassword = "";
        return true;
      }
      if((0 == _comparer.Compare("Proxy Port", key)) && base.Remove(key)) {
        // Proxy Port resets to 80, while Firewall Port above resets to 0.
        _ProxyPort = 80;
        return true;
      }
      if((0 == _comparer.Compare("Proxy Server", key)) && base.Remove(key)) {
        _ProxyServer = "";
        return true;
      }
      if((0 == _comparer.Compare("Proxy SSL Type", key)) && base.Remove(key)) {
        // The proxy auth scheme and SSL type reset to the upper-case strings "BASIC" and "AUTO".
        _ProxySSLType = "AUTO";
        return true;
      }
      if((0 == _comparer.Compare("Proxy User", key)) && base.Remove(key)) {
        _ProxyUser = "";
        return true;
      }
      if((0 == _comparer.Compare("Pseudo Columns", key)) && base.Remove(key)) {
        _PseudoColumns = "";
        return true;
      }
      if((0 == _comparer.Compare("Readonly", key)) && base.Remove(key)) {
        _Readonly = false;
        return true;
      }
      if((0 == _comparer.Compare("RTK", key)) && base.Remove(key)) {
        _RTK = "";
        return true;
      }
      if((0 == _comparer.Compare("Security Token", key)) && base.Remove(key)) {
        _SecurityToken = "";
        return true;
      }
      if((0 == _comparer.Compare("Server Side Aggregation", key)) && base.Remove(key)) {
        // Like Proxy Auto Detect, this boolean resets to true.
        _ServerSideAggregation = true;
        return true;
      }
      if((0 == _comparer.Compare("Session Timeout", key)) && base.Remove(key)) {
        // Session Timeout resets to the string "10", while Timeout further down resets to the
        // integer 60.
        _SessionTimeout = "10";
        return true;
      }
      if((0 == _comparer.Compare("Skip Formula Fields", key)) && base.Remove(key)) {
        _SkipFormulaFields = false;
        return true;
      }
      if((0 == _comparer.Compare("SSL Server Cert", key)) && base.Remove(key)) {
        _SSLServerCert = "";
        return true;
      }
      if((0 == _comparer.Compare("SSO Exchange Url", key)) && base.Remove(key)) {
        _SSOExchangeUrl = "";
        return true;
      }
      if((0 == _comparer.Compare("SSO Login URL", key)) && base.Remove(key)) {
        _SSOLoginURL = "";
        return true;
      }
      if((0 == _comparer.Compare("SSO Properties", key)) && base.Remove(key)) {
        _SSOProperties = "";
        return true;
      }
      if((0 == _comparer.Compare("Support Enhanced SQL", key)) && base.Remove(key)) {
        // Support Enhanced SQL also resets to true rather than false.
        _SupportEnhancedSQL = true;
        return true;
      }
      if((0 == _comparer.Compare("Tables", key)) && base.Remove(key)) {
        _Tables = "";
        return true;
      }
      if((0 == _comparer.Compare("Timeout", key)) && base.Remove(key)) {
        // Timeout resets to the integer 60, the same figure as Pool Idle Timeout and Pool Wait
        // Time.
        _Timeout = 60;
        return true;
      }
      if((0 == _comparer.Compare("Use Bulk API", key)) && base.Remove(key)) {
        _UseBulkAPI = false;
        return true;
      }
      if((0 == _comparer.Compare("Use Connection Pooling", key)) && base.Remove(key)) {
        _UseConnectionPooling = false;
        return true;
      }
      if((0 == _comparer.Compare("Use Display Names", key)) && base.Remove(key)) {
        _UseDisplayNames = false;
        return true;
      }
      if((0 == _comparer.Compare("User", key)) && base.Remove(key)) {
        // User is cleared to an empty string, like Password.
        _User = "";
        return true;
      }
      if((0 == _comparer.Compare("Use Sandbox", key)) && base.Remove(key)) {
        _UseSandbox = false;
        return true;
      }
      if((0 == _comparer.Compare("Verbosity", key)) && base.Remove(key)) {
        // Verbosity resets to the string "1", not an integer.
        _Verbosity = "1";
        return true;
      }
      if((0 == _comparer.Compare("Views", key)) && base.Remove(key)) {
        _Views = "";
        return true;
      }
      if((0 == _comparer.Compare("Wait For Bulk Results", key)) && base.Remove(key)) {
        // Wait For Bulk Results is the last key checked. A key that matched none of the names
        // above, or matched one that base.Remove could not remove, reaches the final return.
        _WaitForBulkResults = false;
        return true;
      }
      // Reached when no listed key was removed, whether the name matched nothing or the key was
      // not present. No field is changed on this path.
      return false;
    }
  }
}
