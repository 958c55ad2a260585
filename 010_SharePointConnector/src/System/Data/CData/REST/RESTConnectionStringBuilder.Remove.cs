/*
 * Removes one connection property by its display name and puts the matching backing field back to
 * that property's default, so later reads of the field match a string with no entry for that key.
 * Each branch compares the key with one property name through _comparer. When the names match, the
 * branch hands the key to the base DbConnectionStringBuilder.Remove. It resets the field and
 * returns true only when the base call reports a removal. The branches are tried in the written
 * order and the first one that succeeds returns. A key that no branch accepts ends at the final
 * return false, and no field changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;

namespace System.Data.CData.REST {
  public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder {
    /// <summary>
    /// Gets its result by walking the named branches in order. For example, Remove("Pagesize") on a
    /// builder that holds Pagesize fails every earlier name check. The Pagesize branch then
    /// matches, base.Remove deletes the entry, _Pagesize becomes 1000 and the call returns true. A
    /// second Remove("Pagesize") matches the same name, but base.Remove now returns false, so that
    /// branch is skipped. No later name matches either, so the call returns false and _Pagesize
    /// stays 1000.
    /// </summary>
    public override bool Remove(string key) {
      // The && short-circuits, so base.Remove runs only for a key that _comparer matches to this
      // name. The field is reset only after the base store has dropped the entry. A key that is
      // not present therefore leaves both the string and the field untouched. The same shape
      // repeats for every property below.
      if (_comparer.Compare(key, "Access Key") == 0 && base.Remove(key)) {
        // Text properties with no default go back to the empty string rather than null.
        _AccessKey = "";
        return true;
      }

      if (_comparer.Compare(key, "Api Key") == 0 && base.Remove(key)) {
        _ApiKey = "";
        return true;
      }

      if (_comparer.Compare(key, "Auth Key") == 0 && base.Remove(key)) {
        _AuthKey = "";
        return true;
      }

      // Reset values are chosen per property and are not always empty or false; this one goes back
      // to the literal "None".
      if (_comparer.Compare(key, "Auth Scheme") == 0 && base.Remove(key)) {
        _AuthScheme = "None";
        return true;
      }

      if (_comparer.Compare(key, "Auth Token") == 0 && base.Remove(key)) {
        _AuthToken = "";
        return true;
      }

      // Boolean properties go back to their own default, which is false here.
      if (_comparer.Compare(key, "Auto Cache") == 0 && base.Remove(key)) {
        _AutoCache = false;
        return true;
      }

      if (_comparer.Compare(key, "AWS Access Key") == 0 && base.Remove(key)) {
        _AWSAccessKey = "";
        return true;
      }

      if (_comparer.Compare(key, "AWS Principal Arn") == 0 && base.Remove(key)) {
        _AWSPrincipalArn = "";
        return true;
      }

      // This name check is separate from the branches for the other names that begin with AWS.
      // Each name has its own default, and this one restores "NORTHERNVIRGINIA".
      if (_comparer.Compare(key, "AWS Region") == 0 && base.Remove(key)) {
        _AWSRegion = "NORTHERNVIRGINIA";
        return true;
      }

      if (_comparer.Compare(key, "AWS Role ARN") == 0 && base.Remove(key)) {
        _AWSRoleARN = "";
        return true;
      }

      if (_comparer.Compare(key, "AWS Secret Key") == 0 && base.Remove(key)) {
        _AWSSecretKey = "";
        return true;
      }

      if (_comparer.Compare(key, "AWS Session Token") == 0 && base.Remove(key)) {
        _AWSSessionToken = "";
        return true;
      }

      if (_comparer.Compare(key, "Azure Access Key") == 0 && base.Remove(key)) {
        _AzureAccessKey = "";
        return true;
      }

      if (_comparer.Compare(key, "Azure Environment") == 0 && base.Remove(key)) {
        _AzureEnvironment = "GLOBAL";
        return true;
      }

      if (_comparer.Compare(key, "Azure Shared Access Signature") == 0 && base.Remove(key)) {
        _AzureSharedAccessSignature = "";
        return true;
      }

      if (_comparer.Compare(key, "Azure Storage Account") == 0 && base.Remove(key)) {
        _AzureStorageAccount = "";
        return true;
      }

      if (_comparer.Compare(key, "Azure Tenant") == 0 && base.Remove(key)) {
        _AzureTenant = "";
        return true;
      }

      if (_comparer.Compare(key, "Backwards Compatibility Mode") == 0 && base.Remove(key)) {
        _BackwardsCompatibilityMode = false;
        return true;
      }

      if (_comparer.Compare(key, "Browsable Schemas") == 0 && base.Remove(key)) {
        _BrowsableSchemas = "";
        return true;
      }

      if (_comparer.Compare(key, "Cache Connection") == 0 && base.Remove(key)) {
        _CacheConnection = "";
        return true;
      }

      // The %APPDATA% token is stored as literal text; this method does not expand it to a real
      // folder.
      if (_comparer.Compare(key, "Cache Location") == 0 && base.Remove(key)) {
        _CacheLocation = "%APPDATA%\\CData\\REST Data Provider";
        return true;
      }

      if (_comparer.Compare(key, "Cache Metadata") == 0 && base.Remove(key)) {
        _CacheMetadata = false;
        return true;
      }

      if (_comparer.Compare(key, "Cache Provider") == 0 && base.Remove(key)) {
        _CacheProvider = "";
        return true;
      }

      // Numeric properties go back to a fixed number rather than zero, here 600.
      if (_comparer.Compare(key, "Cache Tolerance") == 0 && base.Remove(key)) {
        _CacheTolerance = 600;
        return true;
      }

      if (_comparer.Compare(key, "Callback URL") == 0 && base.Remove(key)) {
        _CallbackURL = "";
        return true;
      }

      if (_comparer.Compare(key, "Charset") == 0 && base.Remove(key)) {
        _Charset = "UTF-8";
        return true;
      }

      if (_comparer.Compare(key, "Client Culture") == 0 && base.Remove(key)) {
        _ClientCulture = "";
        return true;
      }

      // Zero is the stored default for this property; the value is written back as it stands.
      if (_comparer.Compare(key, "Connection Life Time") == 0 && base.Remove(key)) {
        _ConnectionLifeTime = 0;
        return true;
      }

      if (_comparer.Compare(key, "Culture") == 0 && base.Remove(key)) {
        _Culture = "";
        return true;
      }

      if (_comparer.Compare(key, "Custom Headers") == 0 && base.Remove(key)) {
        _CustomHeaders = "";
        return true;
      }

      if (_comparer.Compare(key, "Custom Url Params") == 0 && base.Remove(key)) {
        _CustomUrlParams = "";
        return true;
      }

      if (_comparer.Compare(key, "Data Model") == 0 && base.Remove(key)) {
        _DataModel = "Document";
        return true;
      }

      if (_comparer.Compare(key, "Data Source") == 0 && base.Remove(key)) {
        _DataSource = "";
        return true;
      }

      // This field holds text, so its default is the string "-1". Max Rows below uses the integer
      // -1 instead. Any edit must keep the literal's type matched to the field.
      if (_comparer.Compare(key, "Directory Retrieval Depth") == 0 && base.Remove(key)) {
        _DirectoryRetrievalDepth = "-1";
        return true;
      }

      if (_comparer.Compare(key, "Exclude Files") == 0 && base.Remove(key)) {
        _ExcludeFiles = "";
        return true;
      }

      if (_comparer.Compare(key, "Firewall Password") == 0 && base.Remove(key)) {
        _FirewallPassword = "";
        return true;
      }

      // The firewall port goes back to 0, while Proxy Port further down goes back to 80. Port
      // defaults differ from property to property.
      if (_comparer.Compare(key, "Firewall Port") == 0 && base.Remove(key)) {
        _FirewallPort = 0;
        return true;
      }

      if (_comparer.Compare(key, "Firewall Server") == 0 && base.Remove(key)) {
        _FirewallServer = "";
        return true;
      }

      if (_comparer.Compare(key, "Firewall Type") == 0 && base.Remove(key)) {
        _FirewallType = "NONE";
        return true;
      }

      if (_comparer.Compare(key, "Firewall User") == 0 && base.Remove(key)) {
        _FirewallUser = "";
        return true;
      }

      if (_comparer.Compare(key, "Flatten Arrays") == 0 && base.Remove(key)) {
        _FlattenArrays = "";
        return true;
      }

      // Removing this key sets the field to true, so a removal does not always switch a flag off.
      if (_comparer.Compare(key, "Flatten Objects") == 0 && base.Remove(key)) {
        _FlattenObjects = true;
        return true;
      }

      if (_comparer.Compare(key, "Format") == 0 && base.Remove(key)) {
        _Format = "JSON";
        return true;
      }

      if (_comparer.Compare(key, "Generate Schema Files") == 0 && base.Remove(key)) {
        _GenerateSchemaFiles = "Never";
        return true;
      }

      if (_comparer.Compare(key, "Include Dropbox Team Resources") == 0 && base.Remove(key)) {
        _IncludeDropboxTeamResources = false;
        return true;
      }

      // The default is one comma-joined string, "TXT,TAB", kept in a single field rather than a
      // list.
      if (_comparer.Compare(key, "Include Files") == 0 && base.Remove(key)) {
        _IncludeFiles = "TXT,TAB";
        return true;
      }

      if (_comparer.Compare(key, "Initiate OAuth") == 0 && base.Remove(key)) {
        _InitiateOAuth = "OFF";
        return true;
      }

      if (_comparer.Compare(key, "JSON Format") == 0 && base.Remove(key)) {
        _JSONFormat = "JSON";
        return true;
      }

      if (_comparer.Compare(key, "Kerberos KDC") == 0 && base.Remove(key)) {
        _KerberosKDC = "";
        return true;
      }

      if (_comparer.Compare(key, "Kerberos Keytab File") == 0 && base.Remove(key)) {
        _KerberosKeytabFile = "";
        return true;
      }

      if (_comparer.Compare(key, "Kerberos Realm") == 0 && base.Remove(key)) {
        _KerberosRealm = "";
        return true;
      }

      if (_comparer.Compare(key, "Kerberos Service KDC") == 0 && base.Remove(key)) {
        _KerberosServiceKDC = "";
        return true;
      }

      if (_comparer.Compare(key, "Kerberos Service Realm") == 0 && base.Remove(key)) {
        _KerberosServiceRealm = "";
        return true;
      }

      if (_comparer.Compare(key, "Kerberos SPN") == 0 && base.Remove(key)) {
        _KerberosSPN = "";
        return true;
      }

      if (_comparer.Compare(key, "Kerberos Ticket Cache") == 0 && base.Remove(key)) {
        _KerberosTicketCache = "";
        return true;
      }

      if (_comparer.Compare(key, "Location") == 0 && base.Remove(key)) {
        _Location = "%APPDATA%\\CData\\REST Data Provider\\Schema";
        return true;
      }

      if (_comparer.Compare(key, "Logfile") == 0 && base.Remove(key)) {
        _Logfile = "";
        return true;
      }

      if (_comparer.Compare(key, "Log Modules") == 0 && base.Remove(key)) {
        _LogModules = "";
        return true;
      }

      // Max Log File Count and Max Rows both go back to the integer -1. Max Log File Size, just
      // after, goes back to the text "100MB".
      if (_comparer.Compare(key, "Max Log File Count") == 0 && base.Remove(key)) {
        _MaxLogFileCount = -1;
        return true;
      }

      if (_comparer.Compare(key, "Max Log File Size") == 0 && base.Remove(key)) {
        _MaxLogFileSize = "100MB";
        return true;
      }

      if (_comparer.Compare(key, "Max Rows") == 0 && base.Remove(key)) {
        _MaxRows = -1;
        return true;
      }

      if (_comparer.Compare(key, "Metadata Discovery URI") == 0 && base.Remove(key)) {
        _MetadataDiscoveryURI = "";
        return true;
      }

      if (_comparer.Compare(key, "MFA Serial Number") == 0 && base.Remove(key)) {
        _MFASerialNumber = "";
        return true;
      }

      if (_comparer.Compare(key, "MFA Token") == 0 && base.Remove(key)) {
        _MFAToken = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Access Token") == 0 && base.Remove(key)) {
        _OAuthAccessToken = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Access Token Secret") == 0 && base.Remove(key)) {
        _OAuthAccessTokenSecret = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Access Token URL") == 0 && base.Remove(key)) {
        _OAuthAccessTokenURL = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Authorization URL") == 0 && base.Remove(key)) {
        _OAuthAuthorizationURL = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Client Id") == 0 && base.Remove(key)) {
        _OAuthClientId = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Client Secret") == 0 && base.Remove(key)) {
        _OAuthClientSecret = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Expires In") == 0 && base.Remove(key)) {
        _OAuthExpiresIn = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Grant Type") == 0 && base.Remove(key)) {
        _OAuthGrantType = "CODE";
        return true;
      }

      // Like Flatten Objects, this flag goes back to true when its key is removed.
      if (_comparer.Compare(key, "OAuth Include Callback URL") == 0 && base.Remove(key)) {
        _OAuthIncludeCallbackURL = true;
        return true;
      }

      if (_comparer.Compare(key, "OAuth JWT Cert") == 0 && base.Remove(key)) {
        _OAuthJWTCert = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth JWT Cert Password") == 0 && base.Remove(key)) {
        _OAuthJWTCertPassword = "";
        return true;
      }

      // The default subject is the single character "*". The SSL Client Cert Subject branch uses
      // the same value.
      if (_comparer.Compare(key, "OAuth JWT Cert Subject") == 0 && base.Remove(key)) {
        _OAuthJWTCertSubject = "*";
        return true;
      }

      if (_comparer.Compare(key, "OAuth JWT Cert Type") == 0 && base.Remove(key)) {
        _OAuthJWTCertType = "USER";
        return true;
      }

      if (_comparer.Compare(key, "OAuth JWT Issuer") == 0 && base.Remove(key)) {
        _OAuthJWTIssuer = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth JWT Subject") == 0 && base.Remove(key)) {
        _OAuthJWTSubject = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Params") == 0 && base.Remove(key)) {
        _OAuthParams = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Password Grant Mode") == 0 && base.Remove(key)) {
        _OAuthPasswordGrantMode = "Post";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Refresh Token") == 0 && base.Remove(key)) {
        _OAuthRefreshToken = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Refresh Token URL") == 0 && base.Remove(key)) {
        _OAuthRefreshTokenURL = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Request Token URL") == 0 && base.Remove(key)) {
        _OAuthRequestTokenURL = "";
        return true;
      }

      // This path is another unexpanded %APPDATA% literal, like Cache Location and Location above.
      if (_comparer.Compare(key, "OAuth Settings Location") == 0 && base.Remove(key)) {
        _OAuthSettingsLocation = "%APPDATA%\\CData\\REST Data Provider\\OAuthSettings.txt";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Token Timestamp") == 0 && base.Remove(key)) {
        _OAuthTokenTimestamp = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Verifier") == 0 && base.Remove(key)) {
        _OAuthVerifier = "";
        return true;
      }

      if (_comparer.Compare(key, "OAuth Version") == 0 && base.Remove(key)) {
        _OAuthVersion = "Disabled";
        return true;
      }

      if (_comparer.Compare(key, "Offline") == 0 && base.Remove(key)) {
        _Offline = false;
        return true;
      }

      if (_comparer.Compare(key, "Oracle Namespace") == 0 && base.Remove(key)) {
        _OracleNamespace = "";
        return true;
      }

      if (_comparer.Compare(key, "Other") == 0 && base.Remove(key)) {
        _Other = "";
        return true;
      }

      // Removing Pagesize restores 1000 and not 0. Code that reads the field after a removal sees
      // 1000.
      if (_comparer.Compare(key, "Pagesize") == 0 && base.Remove(key)) {
        _Pagesize = 1000;
        return true;
      }

      if (_comparer.Compare(key, "Password") == 0 && base.Remove(key)) {
        _Password = "";
        return true;
      }

      // The pool settings reset one at a time to 60, 100, 1 and 60. This method never checks them
      // against each other, so removing Pool Min Size leaves whatever Pool Max Size holds.
      if (_comparer.Compare(key, "Pool Idle Timeout") == 0 && base.Remove(key)) {
        _PoolIdleTimeout = 60;
        return true;
      }

      if (_comparer.Compare(key, "Pool Max Size") == 0 && base.Remove(key)) {
        _PoolMaxSize = 100;
        return true;
      }

      if (_comparer.Compare(key, "Pool Min Size") == 0 && base.Remove(key)) {
        _PoolMinSize = 1;
        return true;
      }

      if (_comparer.Compare(key, "Pool Wait Time") == 0 && base.Remove(key)) {
        _PoolWaitTime = 60;
        return true;
      }

      if (_comparer.Compare(key, "Project Id") == 0 && base.Remove(key)) {
        _ProjectId = "";
        return true;
      }

      if (_comparer.Compare(key, "Proxy Auth Scheme") == 0 && base.Remove(key)) {
        _ProxyAuthScheme = "BASIC";
        return true;
      }

      if (_comparer.Compare(key, "Proxy Auto Detect") == 0 && base.Remove(key)) {
        _ProxyAutoDetect = true;
        return true;
      }

      if (_comparer.Compare(key, "Proxy Exceptions") == 0 && base.Remove(key)) {
        _ProxyExceptions = "";
        return true;
      }

      if (_comparer.Compare(key, "Proxy Password") == 0 && base.Remove(key)) {
        _ProxyPassword = "";
        return true;
      }

      // The proxy port goes back to 80, not 0 as Firewall Port does.
      if (_comparer.Compare(key, "Proxy Port") == 0 && base.Remove(key)) {
        _ProxyPort = 80;
        return true;
      }

      if (_comparer.Compare(key, "Proxy Server") == 0 && base.Remove(key)) {
        _ProxyServer = "";
        return true;
      }

      if (_comparer.Compare(key, "Proxy SSL Type") == 0 && base.Remove(key)) {
        _ProxySSLType = "AUTO";
        return true;
      }

      if (_comparer.Compare(key, "Proxy User") == 0 && base.Remove(key)) {
        _ProxyUser = "";
        return true;
      }

      if (_comparer.Compare(key, "Pseudo Columns") == 0 && base.Remove(key)) {
        _PseudoColumns = "";
        return true;
      }

      // The default here is lowercase "none", while Auth Scheme resets to "None". Each string is
      // written back exactly as the literal shows.
      if (_comparer.Compare(key, "Qualify Columns") == 0 && base.Remove(key)) {
        _QualifyColumns = "none";
        return true;
      }

      if (_comparer.Compare(key, "Readonly") == 0 && base.Remove(key)) {
        _Readonly = false;
        return true;
      }

      // Row Scan Depth is a text field, so its default is the string "100".
      if (_comparer.Compare(key, "Row Scan Depth") == 0 && base.Remove(key)) {
        _RowScanDepth = "100";
        return true;
      }

      if (_comparer.Compare(key, "RTK") == 0 && base.Remove(key)) {
        _RTK = "";
        return true;
      }

      if (_comparer.Compare(key, "Secret Key") == 0 && base.Remove(key)) {
        _SecretKey = "";
        return true;
      }

      // The edition goes back to the text "SharePointOnline".
      if (_comparer.Compare(key, "Share Point Edition") == 0 && base.Remove(key)) {
        _SharePointEdition = "SharePointOnline";
        return true;
      }

      if (_comparer.Compare(key, "Simple Upload Limit") == 0 && base.Remove(key)) {
        _SimpleUploadLimit = "";
        return true;
      }

      if (_comparer.Compare(key, "SSH Auth Mode") == 0 && base.Remove(key)) {
        _SSHAuthMode = "Password";
        return true;
      }

      if (_comparer.Compare(key, "SSH Client Cert") == 0 && base.Remove(key)) {
        _SSHClientCert = "";
        return true;
      }

      if (_comparer.Compare(key, "SSH Client Cert Password") == 0 && base.Remove(key)) {
        _SSHClientCertPassword = "";
        return true;
      }

      // The SSH and SSL certificate types each have their own branch with a different default,
      // "PUBLIC_KEY_FILE" here and "USER" for SSL.
      if (_comparer.Compare(key, "SSH Client Cert Type") == 0 && base.Remove(key)) {
        _SSHClientCertType = "PUBLIC_KEY_FILE";
        return true;
      }

      if (_comparer.Compare(key, "SSL Client Cert") == 0 && base.Remove(key)) {
        _SSLClientCert = "";
        return true;
      }

      if (_comparer.Compare(key, "SSL Client Cert Password") == 0 && base.Remove(key)) {
        _SSLClientCertPassword = "";
        return true;
      }

      if (_comparer.Compare(key, "SSL Client Cert Subject") == 0 && base.Remove(key)) {
        _SSLClientCertSubject = "*";
        return true;
      }

      if (_comparer.Compare(key, "SSL Client Cert Type") == 0 && base.Remove(key)) {
        _SSLClientCertType = "USER";
        return true;
      }

      if (_comparer.Compare(key, "SSL Mode") == 0 && base.Remove(key)) {
        _SSLMode = "AUTOMATIC";
        return true;
      }

      if (_comparer.Compare(key, "SSL Server Cert") == 0 && base.Remove(key)) {
        _SSLServerCert = "";
        return true;
      }

      if (_comparer.Compare(key, "SSO Login URL") == 0 && base.Remove(key)) {
        _SSOLoginURL = "";
        return true;
      }

      if (_comparer.Compare(key, "SSO Properties") == 0 && base.Remove(key)) {
        _SSOProperties = "";
        return true;
      }

      if (_comparer.Compare(key, "Storage Base URL") == 0 && base.Remove(key)) {
        _StorageBaseURL = "";
        return true;
      }

      // This flag also resets to true.
      if (_comparer.Compare(key, "Support Enhanced SQL") == 0 && base.Remove(key)) {
        _SupportEnhancedSQL = true;
        return true;
      }

      if (_comparer.Compare(key, "Tables") == 0 && base.Remove(key)) {
        _Tables = "";
        return true;
      }

      if (_comparer.Compare(key, "Timeout") == 0 && base.Remove(key)) {
        _Timeout = 60;
        return true;
      }

      if (_comparer.Compare(key, "Type Detection Scheme") == 0 && base.Remove(key)) {
        _TypeDetectionScheme = "RowScan";
        return true;
      }

      // The names "URI", "URI Separator", "User" and "Use Virtual Hosting" are each compared in
      // full by _comparer. A key matching "URI" does not fall through to "URI Separator", because
      // the first successful branch returns.
      if (_comparer.Compare(key, "URI") == 0 && base.Remove(key)) {
        _URI = "";
        return true;
      }

      // The separator goes back to a single comma.
      if (_comparer.Compare(key, "URI Separator") == 0 && base.Remove(key)) {
        _URISeparator = ",";
        return true;
      }

      if (_comparer.Compare(key, "Use Connection Pooling") == 0 && base.Remove(key)) {
        _UseConnectionPooling = false;
        return true;
      }

      if (_comparer.Compare(key, "User") == 0 && base.Remove(key)) {
        _User = "";
        return true;
      }

      if (_comparer.Compare(key, "Use Virtual Hosting") == 0 && base.Remove(key)) {
        _UseVirtualHosting = true;
        return true;
      }

      // Verbosity is held as text, so its default is the string "1".
      if (_comparer.Compare(key, "Verbosity") == 0 && base.Remove(key)) {
        _Verbosity = "1";
        return true;
      }

      if (_comparer.Compare(key, "Views") == 0 && base.Remove(key)) {
        _Views = "";
        return true;
      }

      if (_comparer.Compare(key, "XML Format") == 0 && base.Remove(key)) {
        _XMLFormat = "XML";
        return true;
      }

      // This is the last named branch; a key that gets past it has matched no name whose entry was
      // removed.
      if (_comparer.Compare(key, "XPath") == 0 && base.Remove(key)) {
        _XPath = "";
        return true;
      }

      // Reached when the key matches no listed name, or when it matches one but base.Remove
      // removed nothing. A key that matches no name never reaches base.Remove, so such an entry
      // stays in the base store even while false is returned.
      return false;
    }
  }
}
