/*
 * Answers whether a connection-string keyword is known to this builder by testing it against a
 * fixed list of property names before falling back to the builder's stored entries. Each name is
 * written twice, once run together and once with spaces between its words, so either spelling is
 * accepted. Every test goes through the instance's _comparer and counts as a match only when
 * Compare returns 0, so that comparer decides whether case or other spelling differences still
 * match. A keyword that matches none of the listed names is passed to the base
 * DbConnectionStringBuilder, which reports whether that key has been stored in this builder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Comparer = System.Collections.Comparer;
using CaseInsensitiveComparer = System.Collections.CaseInsensitiveComparer;
using DataTable = System.Data.DataTable;

namespace System.Data.CData.SharePoint {
  public partial class SharePointConnectionStringBuilder : DbConnectionStringBuilder {
    /// <summary>
    /// Returns true for every listed name even when no value has been set for it. A caller
    /// therefore learns that the keyword is recognised, not that it currently holds a value. Only
    /// names outside the list depend on what has actually been added to the builder. When a new
    /// connection property is introduced, both its compact and its spaced spelling must be added to
    /// the chain. Otherwise the spaced form, or both forms, would be reported only if already
    /// stored, and that could make ContainsKey disagree with the rest of the class for that
    /// property.
    /// </summary>
    public override bool ContainsKey(String keyword) {
      // The || chain stops at the first comparison that returns 0. The literals are tested in the
      // order written and base.ContainsKey runs last. For example, "Max Rows" misses every earlier
      // literal, matches its own spaced entry and returns true without reaching the base call.
      // "Foo" matches nothing, so the result is whatever base.ContainsKey("Foo") gives, true only
      // if "Foo" was added to the builder. Names near the end of the list, and any unlisted name,
      // cost a comparison against every literal above them. Where a name has no spaced variant,
      // both entries of its pair hold the same text, so that pair accepts a single spelling.
      return (
          _comparer.Compare(keyword, "AuthScheme") == 0 ||
          _comparer.Compare(keyword, "Auth Scheme") == 0 ||
          _comparer.Compare(keyword, "AutoCache") == 0 ||
          _comparer.Compare(keyword, "Auto Cache") == 0 ||
          _comparer.Compare(keyword, "AzureEnvironment") == 0 ||
          _comparer.Compare(keyword, "Azure Environment") == 0 ||
          _comparer.Compare(keyword, "AzureTenant") == 0 ||
          _comparer.Compare(keyword, "Azure Tenant") == 0 ||
          _comparer.Compare(keyword, "BrowsableSchemas") == 0 ||
          _comparer.Compare(keyword, "Browsable Schemas") == 0 ||
          _comparer.Compare(keyword, "CacheConnection") == 0 ||
          _comparer.Compare(keyword, "Cache Connection") == 0 ||
          _comparer.Compare(keyword, "CacheLocation") == 0 ||
          _comparer.Compare(keyword, "Cache Location") == 0 ||
          _comparer.Compare(keyword, "CacheMetadata") == 0 ||
          _comparer.Compare(keyword, "Cache Metadata") == 0 ||
          _comparer.Compare(keyword, "CacheProvider") == 0 ||
          _comparer.Compare(keyword, "Cache Provider") == 0 ||
          _comparer.Compare(keyword, "CacheTolerance") == 0 ||
          _comparer.Compare(keyword, "Cache Tolerance") == 0 ||
          _comparer.Compare(keyword, "CalculatedDataType") == 0 ||
          _comparer.Compare(keyword, "Calculated Data Type") == 0 ||
          _comparer.Compare(keyword, "CallbackURL") == 0 ||
          _comparer.Compare(keyword, "Callback URL") == 0 ||
          _comparer.Compare(keyword, "ConnectionLifeTime") == 0 ||
          _comparer.Compare(keyword, "Connection Life Time") == 0 ||
          _comparer.Compare(keyword, "ContinueOnError") == 0 ||
          _comparer.Compare(keyword, "Continue On Error") == 0 ||
          _comparer.Compare(keyword, "CreateIDColumns") == 0 ||
          _comparer.Compare(keyword, "Create ID Columns") == 0 ||
          _comparer.Compare(keyword, "FirewallPassword") == 0 ||
          _comparer.Compare(keyword, "Firewall Password") == 0 ||
          _comparer.Compare(keyword, "FirewallPort") == 0 ||
          _comparer.Compare(keyword, "Firewall Port") == 0 ||
          _comparer.Compare(keyword, "FirewallServer") == 0 ||
          _comparer.Compare(keyword, "Firewall Server") == 0 ||
          _comparer.Compare(keyword, "FirewallType") == 0 ||
          _comparer.Compare(keyword, "Firewall Type") == 0 ||
          _comparer.Compare(keyword, "FirewallUser") == 0 ||
          _comparer.Compare(keyword, "Firewall User") == 0 ||
          _comparer.Compare(keyword, "FolderOption") == 0 ||
          _comparer.Compare(keyword, "Folder Option") == 0 ||
          _comparer.Compare(keyword, "IncludeLookupColumns") == 0 ||
          _comparer.Compare(keyword, "Include Lookup Columns") == 0 ||
          _comparer.Compare(keyword, "InitiateOAuth") == 0 ||
          _comparer.Compare(keyword, "Initiate OAuth") == 0 ||
          _comparer.Compare(keyword, "KerberosKDC") == 0 ||
          _comparer.Compare(keyword, "Kerberos KDC") == 0 ||
          _comparer.Compare(keyword, "KerberosKeytabFile") == 0 ||
          _comparer.Compare(keyword, "Kerberos Keytab File") == 0 ||
          _comparer.Compare(keyword, "KerberosRealm") == 0 ||
          _comparer.Compare(keyword, "Kerberos Realm") == 0 ||
          _comparer.Compare(keyword, "KerberosServiceKDC") == 0 ||
          _comparer.Compare(keyword, "Kerberos Service KDC") == 0 ||
          _comparer.Compare(keyword, "KerberosServiceRealm") == 0 ||
          _comparer.Compare(keyword, "Kerberos Service Realm") == 0 ||
          _comparer.Compare(keyword, "KerberosSPN") == 0 ||
          _comparer.Compare(keyword, "Kerberos SPN") == 0 ||
          _comparer.Compare(keyword, "KerberosTicketCache") == 0 ||
          _comparer.Compare(keyword, "Kerberos Ticket Cache") == 0 ||
          _comparer.Compare(keyword, "Location") == 0 ||
          _comparer.Compare(keyword, "Location") == 0 ||
          _comparer.Compare(keyword, "Logfile") == 0 ||
          _comparer.Compare(keyword, "Logfile") == 0 ||
          _comparer.Compare(keyword, "LogModules") == 0 ||
          _comparer.Compare(keyword, "Log Modules") == 0 ||
          _comparer.Compare(keyword, "MaxLogFileCount") == 0 ||
          _comparer.Compare(keyword, "Max Log File Count") == 0 ||
          _comparer.Compare(keyword, "MaxLogFileSize") == 0 ||
          _comparer.Compare(keyword, "Max Log File Size") == 0 ||
          _comparer.Compare(keyword, "MaxRows") == 0 ||
          _comparer.Compare(keyword, "Max Rows") == 0 ||
          _comparer.Compare(keyword, "OAuthAccessToken") == 0 ||
          _comparer.Compare(keyword, "OAuth Access Token") == 0 ||
          _comparer.Compare(keyword, "OAuthClientId") == 0 ||
          _comparer.Compare(keyword, "OAuth Client Id") == 0 ||
          _comparer.Compare(keyword, "OAuthClientSecret") == 0 ||
          _comparer.Compare(keyword, "OAuth Client Secret") == 0 ||
          _comparer.Compare(keyword, "OAuthExpiresIn") == 0 ||
          _comparer.Compare(keyword, "OAuth Expires In") == 0 ||
          _comparer.Compare(keyword, "OAuthGrantType") == 0 ||
          _comparer.Compare(keyword, "OAuth Grant Type") == 0 ||
          _comparer.Compare(keyword, "OAuthJWTCert") == 0 ||
          _comparer.Compare(keyword, "OAuth JWT Cert") == 0 ||
          _comparer.Compare(keyword, "OAuthJWTCertPassword") == 0 ||
          _comparer.Compare(keyword, "OAuth JWT Cert Password") == 0 ||
          _comparer.Compare(keyword, "OAuthJWTCertSubject") == 0 ||
          _comparer.Compare(keyword, "OAuth JWT Cert Subject") == 0 ||
          _comparer.Compare(keyword, "OAuthJWTCertType") == 0 ||
          _comparer.Compare(keyword, "OAuth JWT Cert Type") == 0 ||
          _comparer.Compare(keyword, "OAuthJWTIssuer") == 0 ||
          _comparer.Compare(keyword, "OAuth JWT Issuer") == 0 ||
          _comparer.Compare(keyword, "OAuthJWTSubject") == 0 ||
          _comparer.Compare(keyword, "OAuth JWT Subject") == 0 ||
          _comparer.Compare(keyword, "OAuthRefreshToken") == 0 ||
          _comparer.Compare(keyword, "OAuth Refresh Token") == 0 ||
          _comparer.Compare(keyword, "OAuthSettingsLocation") == 0 ||
          _comparer.Compare(keyword, "OAuth Settings Location") == 0 ||
          _comparer.Compare(keyword, "OAuthTokenTimestamp") == 0 ||
          _comparer.Compare(keyword, "OAuth Token Timestamp") == 0 ||
          _comparer.Compare(keyword, "OAuthVerifier") == 0 ||
          _comparer.Compare(keyword, "OAuth Verifier") == 0 ||
          _comparer.Compare(keyword, "Offline") == 0 ||
          _comparer.Compare(keyword, "Offline") == 0 ||
          _comparer.Compare(keyword, "Other") == 0 ||
          _comparer.Compare(keyword, "Other") == 0 ||
          _comparer.Compare(keyword, "Pagesize") == 0 ||
          _comparer.Compare(keyword, "Pagesize") == 0 ||
          _comparer.Compare(keyword, "Password") == 0 ||
          _comparer.Compare(keyword, "Password") == 0 ||
          _comparer.Compare(keyword, "PoolIdleTimeout") == 0 ||
          _comparer.Compare(keyword, "Pool Idle Timeout") == 0 ||
          _comparer.Compare(keyword, "PoolMaxSize") == 0 ||
          _comparer.Compare(keyword, "Pool Max Size") == 0 ||
          _comparer.Compare(keyword, "PoolMinSize") == 0 ||
          _comparer.Compare(keyword, "Pool Min Size") == 0 ||
          _comparer.Compare(keyword, "PoolWaitTime") == 0 ||
          _comparer.Compare(keyword, "Pool Wait Time") == 0 ||
          _comparer.Compare(keyword, "ProxyAuthScheme") == 0 ||
          _comparer.Compare(keyword, "Proxy Auth Scheme") == 0 ||
          _comparer.Compare(keyword, "ProxyAutoDetect") == 0 ||
          _comparer.Compare(keyword, "Proxy Auto Detect") == 0 ||
          _comparer.Compare(keyword, "ProxyExceptions") == 0 ||
          _comparer.Compare(keyword, "Proxy Exceptions") == 0 ||
          _comparer.Compare(keyword, "ProxyPassword") == 0 ||
          _comparer.Compare(keyword, "Proxy Password") == 0 ||
          _comparer.Compare(keyword, "ProxyPort") == 0 ||
          _comparer.Compare(keyword, "Proxy Port") == 0 ||
          _comparer.Compare(keyword, "ProxyServer") == 0 ||
          _comparer.Compare(keyword, "Proxy Server") == 0 ||
          _comparer.Compare(keyword, "ProxySSLType") == 0 ||
          _comparer.Compare(keyword, "Proxy SSL Type") == 0 ||
          _comparer.Compare(keyword, "ProxyUser") == 0 ||
          _comparer.Compare(keyword, "Proxy User") == 0 ||
          _comparer.Compare(keyword, "PseudoColumns") == 0 ||
          _comparer.Compare(keyword, "Pseudo Columns") == 0 ||
          _comparer.Compare(keyword, "Readonly") == 0 ||
          _comparer.Compare(keyword, "Readonly") == 0 ||
          _comparer.Compare(keyword, "RTK") == 0 ||
          _comparer.Compare(keyword, "RTK") == 0 ||
          _comparer.Compare(keyword, "Schema") == 0 ||
          _comparer.Compare(keyword, "Schema") == 0 ||
          _comparer.Compare(keyword, "Scope") == 0 ||
          _comparer.Compare(keyword, "Scope") == 0 ||
          _comparer.Compare(keyword, "SharePointEdition") == 0 ||
          _comparer.Compare(keyword, "Share Point Edition") == 0 ||
          _comparer.Compare(keyword, "ShowHiddenColumns") == 0 ||
          _comparer.Compare(keyword, "Show Hidden Columns") == 0 ||
          _comparer.Compare(keyword, "ShowPredefinedColumns") == 0 ||
          _comparer.Compare(keyword, "Show Predefined Columns") == 0 ||
          _comparer.Compare(keyword, "ShowVersionViews") == 0 ||
          _comparer.Compare(keyword, "Show Version Views") == 0 ||
          _comparer.Compare(keyword, "SSLClientCert") == 0 ||
          _comparer.Compare(keyword, "SSL Client Cert") == 0 ||
          _comparer.Compare(keyword, "SSLClientCertPassword") == 0 ||
          _comparer.Compare(keyword, "SSL Client Cert Password") == 0 ||
          _comparer.Compare(keyword, "SSLClientCertSubject") == 0 ||
          _comparer.Compare(keyword, "SSL Client Cert Subject") == 0 ||
          _comparer.Compare(keyword, "SSLClientCertType") == 0 ||
          _comparer.Compare(keyword, "SSL Client Cert Type") == 0 ||
          _comparer.Compare(keyword, "SSLServerCert") == 0 ||
          _comparer.Compare(keyword, "SSL Server Cert") == 0 ||
          _comparer.Compare(keyword, "SSODomain") == 0 ||
          _comparer.Compare(keyword, "SSO Domain") == 0 ||
          _comparer.Compare(keyword, "SSOLoginURL") == 0 ||
          _comparer.Compare(keyword, "SSO Login URL") == 0 ||
          _comparer.Compare(keyword, "SSOProperties") == 0 ||
          _comparer.Compare(keyword, "SSO Properties") == 0 ||
          _comparer.Compare(keyword, "STSURL") == 0 ||
          _comparer.Compare(keyword, "STSURL") == 0 ||
          _comparer.Compare(keyword, "SupportEnhancedSQL") == 0 ||
          _comparer.Compare(keyword, "Support Enhanced SQL") == 0 ||
          _comparer.Compare(keyword, "Tables") == 0 ||
          _comparer.Compare(keyword, "Tables") == 0 ||
          _comparer.Compare(keyword, "Timeout") == 0 ||
          _comparer.Compare(keyword, "Timeout") == 0 ||
          _comparer.Compare(keyword, "URL") == 0 ||
          _comparer.Compare(keyword, "URL") == 0 ||
          _comparer.Compare(keyword, "UseConnectionPooling") == 0 ||
          _comparer.Compare(keyword, "Use Connection Pooling") == 0 ||
          _comparer.Compare(keyword, "UseDisplayNames") == 0 ||
          _comparer.Compare(keyword, "Use Display Names") == 0 ||
          _comparer.Compare(keyword, "UseNTLMV1") == 0 ||
          _comparer.Compare(keyword, "Use NTLMV1") == 0 ||
          _comparer.Compare(keyword, "User") == 0 ||
          _comparer.Compare(keyword, "User") == 0 ||
          _comparer.Compare(keyword, "UseSimpleNames") == 0 ||
          _comparer.Compare(keyword, "Use Simple Names") == 0 ||
          _comparer.Compare(keyword, "Verbosity") == 0 ||
          _comparer.Compare(keyword, "Verbosity") == 0 ||
          _comparer.Compare(keyword, "Views") == 0 ||
          _comparer.Compare(keyword, "Views") == 0 ||
          base.ContainsKey(keyword));
    }
  }
}
