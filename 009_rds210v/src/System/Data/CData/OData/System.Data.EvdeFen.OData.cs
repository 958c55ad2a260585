/*
 * Removes a named setting from the connection string builder and puts the matching typed backing
 * field back to a fixed default, so the stored key/value pairs and the typed fields stay in step.
 * Remove walks a fixed chain of setting names and compares the given key to each through the
 * shared _comparer field. Only for a matching name does it ask the base DbConnectionStringBuilder
 * to drop the entry. The field is reset only after that base removal reports success, and the
 * method then returns true at once. A key that matches no name in the chain reaches the final
 * return false without any call to base.Remove.
 */
using System;
using System.ComponentModel;
using System.Data.CData.OData;
using System.Data.Common;
using System.IO;
using System.Runtime;
using System.Runtime.Versioning;
using System.Security.Permissions;
using System.Threading;
using System.Xml.Serialization;

namespace System.Data.CData.OData {
  #region ODataConnectionStringBuilder
  public partial class ODataConnectionStringBuilder : DbConnectionStringBuilder {
    /// <summary>
    /// Every branch has the same shape: name test, base removal, field reset, return true. A new
    /// setting needs its own branch here; without one, its field keeps its last value after the key
    /// is gone from the base dictionary.
    /// </summary>
    public override bool Remove(string key) {
      // The && short-circuits, so base.Remove runs only when _comparer reports 0 for this name. If
      // the key matches but is absent from the base dictionary, base.Remove returns false and the
      // field stays as it is. Control then moves on to the next name instead of returning.
      if(_comparer.Compare(key, "Auth Key")==0 && base.Remove(key)) {
        // Auth Key goes back to an empty string, which is the default shared by most text settings
        // in this method.
        _AuthKey = "";
        return true;
      }
      if(_comparer.Compare(key, "Auth Scheme")==0 && base.Remove(key)) {
        _AuthScheme = "None";
        return true;
      }
      if(_comparer.Compare(key, "Auth Token")==0 && base.Remove(key)) {
        _AuthToken = "";
        return true;
      }
      // Boolean settings go back to a fixed value that differs from setting to setting: here
      // false, while Continue On Error below goes back to true.
      if(_comparer.Compare(key, "Auto Cache")==0 && base.Remove(key)) {
        _AutoCache = false;
        return true;
      }
      if(_comparer.Compare(key, "Azure AD Tenant")==0 && base.Remove(key)) {
        _AzureADTenant = "";
        return true;
      }
      if(_comparer.Compare(key, "Azure Resource")==0 && base.Remove(key)) {
        _AzureResource = "";
        return true;
      }
      if(_comparer.Compare(key, "Azure Tenant")==0 && base.Remove(key)) {
        _AzureTenant = "";
        return true;
      }
      if(_comparer.Compare(key, "Browsable Schemas")==0 && base.Remove(key)) {
        _BrowsableSchemas = "";
        return true;
      }
      if(_comparer.Compare(key, "Cache Connection")==0 && base.Remove(key)) {
        _CacheConnection = "";
        return true;
      }
      if(_comparer.Compare(key, "Cache Location")==0 && base.Remove(key)) {
        // The default path keeps the %APPDATA% token as literal text, and nothing in this method
        // expands it. The doubled backslashes are C# escapes for single path separators.
        _CacheLocation = "%APPDATA%\\CData\\OData Data Provider";
        return true;
      }
      if(_comparer.Compare(key, "Cache Metadata")==0 && base.Remove(key)) {
        _CacheMetadata = false;
        return true;
      }
      if(_comparer.Compare(key, "Cache Provider")==0 && base.Remove(key)) {
        _CacheProvider = "";
        return true;
      }
      // Numeric settings get numeric defaults. A builder holding Cache Tolerance=30 has 600 in
      // this field after Remove returns true for that key.
      if(_comparer.Compare(key, "Cache Tolerance")==0 && base.Remove(key)) {
        _CacheTolerance = 600;
        return true;
      }
      if(_comparer.Compare(key, "Callback URL")==0 && base.Remove(key)) {
        _CallbackURL = "";
        return true;
      }
      if(_comparer.Compare(key, "Connection Life Time")==0 && base.Remove(key)) {
        _ConnectionLifeTime = 0;
        return true;
      }
      if(_comparer.Compare(key, "Continue On Error")==0 && base.Remove(key)) {
        _ContinueOnError = true;
        return true;
      }
      if(_comparer.Compare(key, "Cookies")==0 && base.Remove(key)) {
        _Cookies = "";
        return true;
      }
      if(_comparer.Compare(key, "Custom Headers")==0 && base.Remove(key)) {
        _CustomHeaders = "";
        return true;
      }
      if(_comparer.Compare(key, "Custom Url Params")==0 && base.Remove(key)) {
        _CustomUrlParams = "";
        return true;
      }
      // Some text settings go back to a keyword such as AUTO, NONE or OFF rather than to an empty
      // string, so an empty field does not by itself show that a key was removed.
      if(_comparer.Compare(key, "Data Format")==0 && base.Remove(key)) {
        _DataFormat = "AUTO";
        return true;
      }
      if(_comparer.Compare(key, "Enable Atomic Batch Operations")==0 && base.Remove(key)) {
        _EnableAtomicBatchOperations = true;
        return true;
      }
      if(_comparer.Compare(key, "Feed URL")==0 && base.Remove(key)) {
        _FeedURL = "";
        return true;
      }
      if(_comparer.Compare(key, "Firewall Password")==0 && base.Remove(key)) {
        _FirewallPassword = "";
        return true;
      }
      if(_comparer.Compare(key, "Firewall Port")==0 && base.Remove(key)) {
        _FirewallPort = 0;
        return true;
      }
      if(_comparer.Compare(key, "Firewall Server")==0 && base.Remove(key)) {
        _FirewallServer = "";
        return true;
      }
      if(_comparer.Compare(key, "Firewall Type")==0 && base.Remove(key)) {
        _FirewallType = "NONE";
        return true;
      }
      if(_comparer.Compare(key, "Firewall User")==0 && base.Remove(key)) {
        _FirewallUser = "";
        return true;
      }
      if(_comparer.Compare(key, "Include Navigation Parent Columns")==0 && base.Remove(key)) {
        _IncludeNavigationParentColumns = true;
        return true;
      }
      if(_comparer.Compare(key, "Include Reference Column")==0 && base.Remove(key)) {
        _IncludeReferenceColumn = false;
        return true;
      }
      if(_comparer.Compare(key, "Initiate OAuth")==0 && base.Remove(key)) {
        _InitiateOAuth = "OFF";
        return true;
      }
      if(_comparer.Compare(key, "Kerberos KDC")==0 && base.Remove(key)) {
        _KerberosKDC = "";
        return true;
      }
      if(_comparer.Compare(key, "Kerberos Keytab File")==0 && base.Remove(key)) {
        _KerberosKeytabFile = "";
        return true;
      }
      if(_comparer.Compare(key, "Kerberos Realm")==0 && base.Remove(key)) {
        _KerberosRealm = "";
        return true;
      }
      if(_comparer.Compare(key, "Kerberos Service KDC")==0 && base.Remove(key)) {
        _KerberosServiceKDC = "";
        return true;
      }
      if(_comparer.Compare(key, "Kerberos Service Realm")==0 && base.Remove(key)) {
        _KerberosServiceRealm = "";
        return true;
      }
      if(_comparer.Compare(key, "Kerberos SPN")==0 && base.Remove(key)) {
        _KerberosSPN = "";
        return true;
      }
      if(_comparer.Compare(key, "Kerberos Ticket Cache")==0 && base.Remove(key)) {
        _KerberosTicketCache = "";
        return true;
      }
      if(_comparer.Compare(key, "Location")==0 && base.Remove(key)) {
        _Location = "%APPDATA%\\CData\\OData Data Provider\\Schema";
        return true;
      }
      if(_comparer.Compare(key, "Logfile")==0 && base.Remove(key)) {
        _Logfile = "";
        return true;
      }
      if(_comparer.Compare(key, "Log Modules")==0 && base.Remove(key)) {
        _LogModules = "";
        return true;
      }
      // Max Log File Count and Max Rows below both go back to -1, while Max Log File Size goes
      // back to the text 100MB rather than to a number.
      if(_comparer.Compare(key, "Max Log File Count")==0 && base.Remove(key)) {
        _MaxLogFileCount = -1;
        return true;
      }
      if(_comparer.Compare(key, "Max Log File Size")==0 && base.Remove(key)) {
        _MaxLogFileSize = "100MB";
        return true;
      }
      if(_comparer.Compare(key, "Max Rows")==0 && base.Remove(key)) {
        _MaxRows = -1;
        return true;
      }
      if(_comparer.Compare(key, "Navigation Properties As Views")==0 && base.Remove(key)) {
        _NavigationPropertiesAsViews = true;
        return true;
      }
      if(_comparer.Compare(key, "OAuth Access Token")==0 && base.Remove(key)) {
        _OAuthAccessToken = "";
        return true;
      }
      if(_comparer.Compare(key, "OAuth Access Token Secret")==0 && base.Remove(key)) {
        _OAuthAccessTokenSecret = "";
        return true;
      }
      if(_comparer.Compare(key, "OAuth Access Token URL")==0 && base.Remove(key)) {
        _OAuthAccessTokenURL = "";
        return true;
      }
      if(_comparer.Compare(key, "OAuth Authorization URL")==0 && base.Remove(key)) {
        _OAuthAuthorizationURL = "";
        return true;
      }
      if(_comparer.Compare(key, "OAuth Client Id")==0 && base.Remove(key)) {
        _OAuthClientId = "";
        return true;
      }
      if(_comparer.Compare(key, "OAuth Client Secret")==0 && base.Remove(key)) {
        _OAuthClientSecret = "";
        return true;
      }
      if(_comparer.Compare(key, "OAuth Grant Type")==0 && base.Remove(key)) {
        _OAuthGrantType = "CODE";
        return true;
      }
      if(_comparer.Compare(key, "OAuth Include Callback URL")==0 && base.Remove(key)) {
        _OAuthIncludeCallbackURL = true;
        return true;
      }
      if(_comparer.Compare(key, "OAuth Params")==0 && base.Remove(key)) {
        _OAuthParams = "";
        return true;
      }
      if(_comparer.Compare(key, "OAuth Password Grant Mode")==0 && base.Remove(key)) {
        _OAuthPasswordGrantMode = "Post";
        return true;
      }
      if(_comparer.Compare(key, "OAuth Refresh Token")==0 && base.Remove(key)) {
        _OAuthRefreshToken = "";
        return true;
      }
      if(_comparer.Compare(key, "OAuth Refresh Token URL")==0 && base.Remove(key)) {
        _OAuthRefreshTokenURL = "";
        return true;
      }
      if(_comparer.Compare(key, "OAuth Request Token URL")==0 && base.Remove(key)) {
        _OAuthRequestTokenURL = "";
        return true;
      }
      // This file path default starts from the same %APPDATA% folder as Cache Location. Location
      // adds a Schema subfolder to it, and this setting adds a file name.
      if(_comparer.Compare(key, "OAuth Settings Location")==0 && base.Remove(key)) {
        _OAuthSettingsLocation = "%APPDATA%\\CData\\OData Data Provider\\OAuthSettings.txt";
        return true;
      }
      if(_comparer.Compare(key, "OAuth Verifier")==0 && base.Remove(key)) {
        _OAuthVerifier = "";
        return true;
      }
      // OAuth Version resets to the string 2.0, kept as text rather than as a number.
      if(_comparer.Compare(key, "OAuth Version")==0 && base.Remove(key)) {
        _OAuthVersion = "2.0";
        return true;
      }
      if(_comparer.Compare(key, "OData Version")==0 && base.Remove(key)) {
        _ODataVersion = "AUTO";
        return true;
      }
      if(_comparer.Compare(key, "Offline")==0 && base.Remove(key)) {
        _Offline = false;
        return true;
      }
      if(_comparer.Compare(key, "Other")==0 && base.Remove(key)) {
        _Other = "";
        return true;
      }
      // Pagesize goes back to 1000. As in every branch, this happens only when the base entry was
      // present and actually removed.
      if(_comparer.Compare(key, "Pagesize")==0 && base.Remove(key)) {
        _Pagesize = 1000;
        return true;
      }
      if(_comparer.Compare(key, "Password")==0 && base.Remove(key)) {
        _Password = "";
        return true;
      }
      if(_comparer.Compare(key, "Pool Idle Timeout")==0 && base.Remove(key)) {
        _PoolIdleTimeout = 60;
        return true;
      }
      // Pool Max Size resets to 100 and Pool Min Size to 1. Removing only one of the two leaves
      // the other at whatever value it held, so the pair is not checked against each other here.
      if(_comparer.Compare(key, "Pool Max Size")==0 && base.Remove(key)) {
        _PoolMaxSize = 100;
        return true;
      }
      if(_comparer.Compare(key, "Pool Min Size")==0 && base.Remove(key)) {
        _PoolMinSize = 1;
        return true;
      }
      if(_comparer.Compare(key, "Pool Wait Time")==0 && base.Remove(key)) {
        _PoolWaitTime = 60;
        return true;
      }
      if(_comparer.Compare(key, "Proxy Auth Scheme")==0 && base.Remove(key)) {
        _ProxyAuthScheme = "BASIC";
        return true;
      }
      if(_comparer.Compare(key, "Proxy Auto Detect")==0 && base.Remove(key)) {
        _ProxyAutoDetect = true;
        return true;
      }
      if(_comparer.Compare(key, "Proxy Exceptions")==0 && base.Remove(key)) {
        _ProxyExceptions = "";
        return true;
      }
      if(_comparer.Compare(key, "Proxy Password")==0 && base.Remove(key)) {
        _ProxyPassword = "";
        return true;
      }
      // Port settings differ: Proxy Port resets to 80, whereas Firewall Port above resets to 0.
      if(_comparer.Compare(key, "Proxy Port")==0 && base.Remove(key)) {
        _ProxyPort = 80;
        return true;
      }
      if(_comparer.Compare(key, "Proxy Server")==0 && base.Remove(key)) {
        _ProxyServer = "";
        return true;
      }
      if(_comparer.Compare(key, "Proxy SSL Type")==0 && base.Remove(key)) {
        _ProxySSLType = "AUTO";
        return true;
      }
      if(_comparer.Compare(key, "Proxy User")==0 && base.Remove(key)) {
        _ProxyUser = "";
        return true;
      }
      if(_comparer.Compare(key, "Pseudo Columns")==0 && base.Remove(key)) {
        _PseudoColumns = "";
        return true;
      }
      if(_comparer.Compare(key, "Readonly")==0 && base.Remove(key)) {
        _Readonly = false;
        return true;
      }
      if(_comparer.Compare(key, "RTK")==0 && base.Remove(key)) {
        _RTK = "";
        return true;
      }
      if(_comparer.Compare(key, "Server Time Zone")==0 && base.Remove(key)) {
        _ServerTimeZone = "";
        return true;
      }
      if(_comparer.Compare(key, "Share Point SSO Domain")==0 && base.Remove(key)) {
        _SharePointSSODomain = "";
        return true;
      }
      if(_comparer.Compare(key, "Share Point Use SSO")==0 && base.Remove(key)) {
        _SharePointUseSSO = false;
        return true;
      }
      if(_comparer.Compare(key, "SSL Client Cert")==0 && base.Remove(key)) {
        _SSLClientCert = "";
        return true;
      }
      if(_comparer.Compare(key, "SSL Client Cert Password")==0 && base.Remove(key)) {
        _SSLClientCertPassword = "";
        return true;
      }
      // SSL Client Cert Subject goes back to the single character *, not to an empty string.
      if(_comparer.Compare(key, "SSL Client Cert Subject")==0 && base.Remove(key)) {
        _SSLClientCertSubject = "*";
        return true;
      }
      if(_comparer.Compare(key, "SSL Client Cert Type")==0 && base.Remove(key)) {
        _SSLClientCertType = "USER";
        return true;
      }
      if(_comparer.Compare(key, "SSL Server Cert")==0 && base.Remove(key)) {
        _SSLServerCert = "";
        return true;
      }
      if(_comparer.Compare(key, "Stored Procedures As Views")==0 && base.Remove(key)) {
        _StoredProceduresAsViews = true;
        return true;
      }
      if(_comparer.Compare(key, "Support Enhanced SQL")==0 && base.Remove(key)) {
        _SupportEnhancedSQL = true;
        return true;
      }
      if(_comparer.Compare(key, "Supports Expand")==0 && base.Remove(key)) {
        _SupportsExpand = true;
        return true;
      }
      if(_comparer.Compare(key, "Supports Formulas")==0 && base.Remove(key)) {
        _SupportsFormulas = false;
        return true;
      }
      if(_comparer.Compare(key, "Tables")==0 && base.Remove(key)) {
        _Tables = "";
        return true;
      }
      if(_comparer.Compare(key, "Timeout")==0 && base.Remove(key)) {
        _Timeout = 60;
        return true;
      }
      if(_comparer.Compare(key, "URL")==0 && base.Remove(key)) {
        _URL = "";
        return true;
      }
      if(_comparer.Compare(key, "Use Client Side Paging")==0 && base.Remove(key)) {
        _UseClientSidePaging = false;
        return true;
      }
      if(_comparer.Compare(key, "Use Connection Pooling")==0 && base.Remove(key)) {
        _UseConnectionPooling = false;
        return true;
      }
      if(_comparer.Compare(key, "Use Etags")==0 && base.Remove(key)) {
        _UseEtags = true;
        return true;
      }
      // User, Use Etags and Use Simple Names are separate names, and each branch tests the whole
      // key through _comparer. The order of these tests matters only if _comparer treats two names
      // as equal, in which case the earlier branch handles the key.
      if(_comparer.Compare(key, "User")==0 && base.Remove(key)) {
        _User = "";
        return true;
      }
      if(_comparer.Compare(key, "Use Simple Names")==0 && base.Remove(key)) {
        _UseSimpleNames = false;
        return true;
      }
      // Verbosity is reset to the text 1, held as a string rather than an integer.
      if(_comparer.Compare(key, "Verbosity")==0 && base.Remove(key)) {
        _Verbosity = "1";
        return true;
      }
      if(_comparer.Compare(key, "Views")==0 && base.Remove(key)) {
        _Views = "";
        return true;
      }
      // Reached when no name matched, or when a name matched but base.Remove found nothing to
      // drop. A key outside this list is never handed to base.Remove, so any entry stored under it
      // stays in the base dictionary while false is returned.
      return false;
    }
  }
  #endregion
}
