/*
 * Reports whether a keyword is one the Salesforce connection string builder recognizes, and
 * provides two private helpers for the rest of the class. ContainsKey walks a fixed chain of
 * option names and returns true on the first match. Each name is accepted in a compact spelling
 * and a spaced spelling. Names outside the chain fall through to the base
 * DbConnectionStringBuilder lookup of stored entries. InvalidKeyword builds the exception for an
 * unsupported name, and SetValue writes values into the base dictionary as strings, so every value
 * stored through it has the same text form.
 */
namespace System.Data.CData.Salesforce {
  /// <summary>
  /// A configurable DbConnectionStringBuilder to use with SalesforceConnection.
  /// </summary>
  public partial class SalesforceConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder {
    /// <summary>
    /// Determines whether or not the connectionstring contains the specified key.
    /// </summary>
    /// <param name="keyword">The key to be tested</param>
    /// <returns>A boolean indicating whether or not the keyword exists in the collection</returns>
    public override bool ContainsKey(string keyword) {
      // A recognized keyword counts as present whether or not a value has been set, so this
      // returns true even on an empty builder, and only unrecognized names reach the base check of
      // stored entries. Each branch tries the compact form first and then the spaced form, so
      // "AllOrNone" and "All Or None" both return true here. Matching depends entirely on
      // _comparer, so any case or culture handling comes from it.
      if( _comparer.Compare(keyword, "AllOrNone") == 0 || _comparer.Compare(keyword, "All Or None") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "APIVersion") == 0 || _comparer.Compare(keyword, "API Version") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "ArchiveMode") == 0 || _comparer.Compare(keyword, "Archive Mode") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "AuthScheme") == 0 || _comparer.Compare(keyword, "Auth Scheme") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "AutoCache") == 0 || _comparer.Compare(keyword, "Auto Cache") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "BrowsableSchemas") == 0 || _comparer.Compare(keyword, "Browsable Schemas") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "BulkAPIConcurrencyMode") == 0 || _comparer.Compare(keyword, "Bulk API Concurrency Mode") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "BulkPageSize") == 0 || _comparer.Compare(keyword, "Bulk Page Size") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "BulkPollingInterval") == 0 || _comparer.Compare(keyword, "Bulk Polling Interval") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "BulkQueryTimeout") == 0 || _comparer.Compare(keyword, "Bulk Query Timeout") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "CacheConnection") == 0 || _comparer.Compare(keyword, "Cache Connection") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "CacheLocation") == 0 || _comparer.Compare(keyword, "Cache Location") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "CacheMetadata") == 0 || _comparer.Compare(keyword, "Cache Metadata") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "CacheProvider") == 0 || _comparer.Compare(keyword, "Cache Provider") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "CacheTolerance") == 0 || _comparer.Compare(keyword, "Cache Tolerance") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "CallbackURL") == 0 || _comparer.Compare(keyword, "Callback URL") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "ConnectionLifeTime") == 0 || _comparer.Compare(keyword, "Connection Life Time") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "ContinueOnAlterException") == 0 || _comparer.Compare(keyword, "Continue On Alter Exception") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "CredentialsLocation") == 0 || _comparer.Compare(keyword, "Credentials Location") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "FilterScope") == 0 || _comparer.Compare(keyword, "Filter Scope") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "FirewallPassword") == 0 || _comparer.Compare(keyword, "Firewall Password") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "FirewallPort") == 0 || _comparer.Compare(keyword, "Firewall Port") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "FirewallServer") == 0 || _comparer.Compare(keyword, "Firewall Server") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "FirewallType") == 0 || _comparer.Compare(keyword, "Firewall Type") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "FirewallUser") == 0 || _comparer.Compare(keyword, "Firewall User") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "IncludeMetadataDescription") == 0 || _comparer.Compare(keyword, "Include Metadata Description") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "InitiateOAuth") == 0 || _comparer.Compare(keyword, "Initiate OAuth") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "Location") == 0 || _comparer.Compare(keyword, "Location") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "Logfile") == 0 || _comparer.Compare(keyword, "Logfile") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "LoginURL") == 0 || _comparer.Compare(keyword, "Login URL") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "LogModules") == 0 || _comparer.Compare(keyword, "Log Modules") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "MaxLogFileCount") == 0 || _comparer.Compare(keyword, "Max Log File Count") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "MaxLogFileSize") == 0 || _comparer.Compare(keyword, "Max Log File Size") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "MaxRows") == 0 || _comparer.Compare(keyword, "Max Rows") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthAccessToken") == 0 || _comparer.Compare(keyword, "OAuth Access Token") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthAccessTokenURL") == 0 || _comparer.Compare(keyword, "OAuth Access Token URL") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthAuthorizationURL") == 0 || _comparer.Compare(keyword, "OAuth Authorization URL") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthClientId") == 0 || _comparer.Compare(keyword, "OAuth Client Id") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthClientSecret") == 0 || _comparer.Compare(keyword, "OAuth Client Secret") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthExpiresIn") == 0 || _comparer.Compare(keyword, "OAuth Expires In") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthGrantType") == 0 || _comparer.Compare(keyword, "OAuth Grant Type") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthJWTCert") == 0 || _comparer.Compare(keyword, "OAuth JWT Cert") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthJWTCertPassword") == 0 || _comparer.Compare(keyword, "OAuth JWT Cert Password") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthJWTCertSubject") == 0 || _comparer.Compare(keyword, "OAuth JWT Cert Subject") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthJWTCertType") == 0 || _comparer.Compare(keyword, "OAuth JWT Cert Type") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthJWTIssuer") == 0 || _comparer.Compare(keyword, "OAuth JWT Issuer") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthJWTSubject") == 0 || _comparer.Compare(keyword, "OAuth JWT Subject") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthRefreshToken") == 0 || _comparer.Compare(keyword, "OAuth Refresh Token") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthServerURL") == 0 || _comparer.Compare(keyword, "OAuth Server URL") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthSettingsLocation") == 0 || _comparer.Compare(keyword, "OAuth Settings Location") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthTokenTimestamp") == 0 || _comparer.Compare(keyword, "OAuth Token Timestamp") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "OAuthVerifier") == 0 || _comparer.Compare(keyword, "OAuth Verifier") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "Offline") == 0 || _comparer.Compare(keyword, "Offline") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "Other") == 0 || _comparer.Compare(keyword, "Other") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "Password") == 0 || _comparer.Compare(keyword, "Password") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "PoolIdleTimeout") == 0 || _comparer.Compare(keyword, "Pool Idle Timeout") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "PoolMaxSize") == 0 || _comparer.Compare(keyword, "Pool Max Size") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "PoolMinSize") == 0 || _comparer.Compare(keyword, "Pool Min Size") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "PoolWaitTime") == 0 || _comparer.Compare(keyword, "Pool Wait Time") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "ProxyAuthScheme") == 0 || _comparer.Compare(keyword, "Proxy Auth Scheme") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "ProxyAutoDetect") == 0 || _comparer.Compare(keyword, "Proxy Auto Detect") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "ProxyExceptions") == 0 || _comparer.Compare(keyword, "Proxy Exceptions") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "ProxyPassword") == 0 || _comparer.Compare(keyword, "Proxy Password") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "ProxyPort") == 0 || _comparer.Compare(keyword, "Proxy Port") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "ProxyServer") == 0 || _comparer.Compare(keyword, "Proxy Server") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "ProxySSLType") == 0 || _comparer.Compare(keyword, "Proxy SSL Type") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "ProxyUser") == 0 || _comparer.Compare(keyword, "Proxy User") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "PseudoColumns") == 0 || _comparer.Compare(keyword, "Pseudo Columns") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "Readonly") == 0 || _comparer.Compare(keyword, "Readonly") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "RTK") == 0 || _comparer.Compare(keyword, "RTK") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "SecurityToken") == 0 || _comparer.Compare(keyword, "Security Token") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "ServerSideAggregation") == 0 || _comparer.Compare(keyword, "Server Side Aggregation") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "SessionTimeout") == 0 || _comparer.Compare(keyword, "Session Timeout") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "SkipFormulaFields") == 0 || _comparer.Compare(keyword, "Skip Formula Fields") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "SSLServerCert") == 0 || _comparer.Compare(keyword, "SSL Server Cert") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "SSOExchangeUrl") == 0 || _comparer.Compare(keyword, "SSO Exchange Url") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "SSOLoginURL") == 0 || _comparer.Compare(keyword, "SSO Login URL") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "SSOProperties") == 0 || _comparer.Compare(keyword, "SSO Properties") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "SupportEnhancedSQL") == 0 || _comparer.Compare(keyword, "Support Enhanced SQL") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "Tables") == 0 || _comparer.Compare(keyword, "Tables") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "Timeout") == 0 || _comparer.Compare(keyword, "Timeout") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "UseBulkAPI") == 0 || _comparer.Compare(keyword, "Use Bulk API") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "UseConnectionPooling") == 0 || _comparer.Compare(keyword, "Use Connection Pooling") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "UseDisplayNames") == 0 || _comparer.Compare(keyword, "Use Display Names") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "User") == 0 || _comparer.Compare(keyword, "User") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "UseSandbox") == 0 || _comparer.Compare(keyword, "Use Sandbox") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "Verbosity") == 0 || _comparer.Compare(keyword, "Verbosity") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "Views") == 0 || _comparer.Compare(keyword, "Views") == 0) {
        return true;
      } else if( _comparer.Compare(keyword, "WaitForBulkResults") == 0 || _comparer.Compare(keyword, "Wait For Bulk Results") == 0) {
        return true;
      } else {
        // Any other name, e.g. "Foo", is answered by DbConnectionStringBuilder.ContainsKey, which
        // reports whether that key is actually stored in the builder. A key added through the base
        // indexer can therefore still return true here.
        return base.ContainsKey(keyword);
      }
    }
    /// <summary>
    /// Returns the exception instead of throwing it, so the caller writes the throw and the stack
    /// trace is captured at that call site.
    /// </summary>
    private Exception InvalidKeyword(string keyword) {
      // The template and the rejected keyword, as its single argument, are passed to
      // MessageFormatter.H, and its result becomes the ArgumentException message.
      return new ArgumentException(global::SalesforceConnector.MessageFormatter.H("Keyword not supported: '{0}'", new object[] { keyword }));
    }
    /// <summary>
    /// Stores a value in the base dictionary under the given key.
    /// </summary>
    private void SetValue(string key, object value) {
      // A null value is passed on as null, which the DbConnectionStringBuilder indexer treats as
      // removing the key. Any other value goes through Convert.ToString, which formats with the
      // current culture: 30 becomes "30", true becomes "True", and 1.5 may become "1,5" under
      // cultures that use a comma as the decimal separator.
      base[key] = value == null ? null : Convert.ToString(value);
    }
  }
}
