    /*
     * Overrides key removal for the connection string builder so that deleting a recognized
     * setting also resets the typed underscore field that mirrors it. The caller's key is compared
     * through _comparer against a fixed chain of 96 setting names. At the first name that compares
     * equal, base.Remove is tried, and only if it succeeds is the matching field overwritten with
     * the literal written in that branch; the method then returns true. Every other path ends in
     * return false with no field touched, and a setting without a branch here keeps its field
     * value when it is removed.
     */
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Common;

    namespace System.Data.CData.SharePoint {
        /// <summary>
        /// A class to manage the connection string for the SharePoint Data Provider.
        /// </summary>
        public partial class SharePointConnectionStringBuilder : DbConnectionStringBuilder {
            /// <summary>
            /// Returns true only when key names one of the listed settings and the base dictionary
            /// actually held it, and in that case exactly one field is reset. Example:
            /// Remove("Cache Tolerance") on a string holding that key fails the first nine
            /// comparisons and matches the tenth. base.Remove then returns true, _CacheTolerance
            /// becomes 600 whatever it held before, and true is returned. With the key absent,
            /// base.Remove returns false and nothing changes.
            /// </summary>
            public override bool Remove(string key) 
            {
                // The && short-circuits, so base.Remove runs only in the branch whose name
                // matches, and it receives the caller's spelling rather than the literal name.
                // Lookup inside DbConnectionStringBuilder is case-insensitive. If base.Remove
                // reports the key absent, control falls through the remaining else-if tests, none
                // of which compares equal to a different name, and ends at return false.
                if (0 == _comparer.Compare(key, "Auth Scheme") &&
                    base.Remove(key)) {
                                    // The field is written only after the base entry is really
                                    // gone, so the string and the typed value stay in step: from
                                    // here on _AuthScheme reads "NTLM" rather than whatever the
                                    // removed entry held.
                                    _AuthScheme = "NTLM";
                                    // Returning inside the branch stops the chain, so one call
                                    // resets at most one field even though many names share the
                                    // same prefix.
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Auto Cache") &&
                    base.Remove(key)) {
                                    // Boolean settings are reset to a fixed true or false per key,
                                    // not always to false. Auto Cache returns to false here, while
                                    // Continue On Error and Create ID Columns further down return
                                    // to true.
                                    _AutoCache = false;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Azure Environment") &&
                    base.Remove(key)) {
                                    // String settings with a named default, such as "GLOBAL" here,
                                    // are restored to that text rather than emptied, so code
                                    // reading _AzureEnvironment after removal sees the same value
                                    // as a builder that never had the key.
                                    _AzureEnvironment = "GLOBAL";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Azure Tenant") &&
                    base.Remove(key)) {
                                    // Removing Azure Tenant sets the field to the empty string,
                                    // not null, so readers of _AzureTenant get a non-null string
                                    // after removal.
                                    _AzureTenant = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Browsable Schemas") &&
                    base.Remove(key)) {
                                    _BrowsableSchemas = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Cache Connection") &&
                    base.Remove(key)) {
                                    _CacheConnection = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Cache Location") &&
                    base.Remove(key)) {
                                    // The default path is stored as literal text containing
                                    // %APPDATA%; the doubled backslashes are C# escapes, so the
                                    // field holds single backslashes and nothing in this method
                                    // expands the variable.
                                    _CacheLocation = "%APPDATA%\\CData\\SharePoint Data Provider";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Cache Metadata") &&
                    base.Remove(key)) {
                                    _CacheMetadata = false;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Cache Provider") &&
                    base.Remove(key)) {
                                    _CacheProvider = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Cache Tolerance") &&
                    base.Remove(key)) {
                                    // Cache Tolerance resets to the number 600, not zero. This
                                    // differs from Connection Life Time below, which resets to 0,
                                    // so each numeric default must be checked on its own branch.
                                    _CacheTolerance = 600;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Calculated Data Type") &&
                    base.Remove(key)) {
                                    _CalculatedDataType = "Calculated";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Callback URL") &&
                    base.Remove(key)) {
                                    _CallbackURL = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Connection Life Time") &&
                    base.Remove(key)) {
                                    // Connection Life Time resets to 0. A maintainer changing this
                                    // literal changes the value every caller sees after removing
                                    // the key, since no other branch touches _ConnectionLifeTime.
                                    _ConnectionLifeTime = 0;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Continue On Error") &&
                    base.Remove(key)) {
                                    _ContinueOnError = true;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Create ID Columns") &&
                    base.Remove(key)) {
                                    _CreateIDColumns = true;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Firewall Password") &&
                    base.Remove(key)) {
                                    // Credential fields such as the firewall password are set to
                                    // the empty string once the key is removed, so the field no
                                    // longer refers to the removed value.
                                    _FirewallPassword = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Firewall Port") &&
                    base.Remove(key)) {
                                    _FirewallPort = 0;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Firewall Server") &&
                    base.Remove(key)) {
                                    _FirewallServer = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Firewall Type") &&
                    base.Remove(key)) {
                                    // Firewall Type resets to "NONE" while the other firewall
                                    // fields reset independently. Removing only Firewall Type
                                    // leaves _FirewallServer, _FirewallPort and the firewall
                                    // credentials with whatever they held.
                                    _FirewallType = "NONE";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Firewall User") &&
                    base.Remove(key)) {
                                    _FirewallUser = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Folder Option") &&
                    base.Remove(key)) {
                                    _FolderOption = "RecursiveAll";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Include Lookup Columns") &&
                    base.Remove(key)) {
                                    _IncludeLookupColumns = true;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Initiate OAuth") &&
                    base.Remove(key)) {
                                    // Initiate OAuth is kept as text and resets to "OFF", not to a
                                    // boolean false.
                                    _InitiateOAuth = "OFF";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Kerberos KDC") &&
                    base.Remove(key)) {
                                    // The seven Kerberos branches from here through Kerberos
                                    // Ticket Cache each clear only their own field to the empty
                                    // string, so removing one Kerberos key leaves the others as
                                    // they were.
                                    _KerberosKDC = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Kerberos Keytab File") &&
                    base.Remove(key)) {
                                    _KerberosKeytabFile = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Kerberos Realm") &&
                    base.Remove(key)) {
                                    _KerberosRealm = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Kerberos Service KDC") &&
                    base.Remove(key)) {
                                    _KerberosServiceKDC = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Kerberos Service Realm") &&
                    base.Remove(key)) {
                                    _KerberosServiceRealm = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Kerberos SPN") &&
                    base.Remove(key)) {
                                    _KerberosSPN = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Kerberos Ticket Cache") &&
                    base.Remove(key)) {
                                    _KerberosTicketCache = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Location") &&
                    base.Remove(key)) {
                                    // Location's default is the same literal folder as Cache
                                    // Location above plus a trailing Schema segment; both are
                                    // plain strings and are kept separately, so editing one
                                    // literal does not change the other.
                                    _Location = "%APPDATA%\\CData\\SharePoint Data Provider\\Schema";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Logfile") &&
                    base.Remove(key)) {
                                    _Logfile = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Log Modules") &&
                    base.Remove(key)) {
                                    _LogModules = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Max Log File Count") &&
                    base.Remove(key)) {
                                    // Max Log File Count resets to -1 rather than 0, and Max Rows
                                    // below does the same; keep the negative literal when editing,
                                    // since 0 is a different stored value.
                                    _MaxLogFileCount = -1;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Max Log File Size") &&
                    base.Remove(key)) {
                                    // The log size default is text with a unit suffix, "100MB",
                                    // not a byte count, so _MaxLogFileSize stays a string after
                                    // removal.
                                    _MaxLogFileSize = "100MB";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Max Rows") &&
                    base.Remove(key)) {
                                    _MaxRows = -1;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth Access Token") &&
                    base.Remove(key)) {
                                    // OAuth token, client and verifier fields from here through
                                    // OAuth Verifier reset to the empty string, except OAuth Grant
                                    // Type, JWT Cert Subject, JWT Cert Type and Settings Location,
                                    // which get named defaults.
                                    _OAuthAccessToken = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth Client Id") &&
                    base.Remove(key)) {
                                    _OAuthClientId = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth Client Secret") &&
                    base.Remove(key)) {
                                    _OAuthClientSecret = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth Expires In") &&
                    base.Remove(key)) {
                                    _OAuthExpiresIn = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth Grant Type") &&
                    base.Remove(key)) {
                                    // OAuth Grant Type returns to "CODE" after removal.
                                    _OAuthGrantType = "CODE";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth JWT Cert") &&
                    base.Remove(key)) {
                                    _OAuthJWTCert = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth JWT Cert Password") &&
                    base.Remove(key)) {
                                    _OAuthJWTCertPassword = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth JWT Cert Subject") &&
                    base.Remove(key)) {
                                    // The JWT certificate subject resets to the single character
                                    // "*", the same literal SSL Client Cert Subject uses further
                                    // down; changing one does not change the other.
                                    _OAuthJWTCertSubject = "*";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth JWT Cert Type") &&
                    base.Remove(key)) {
                                    _OAuthJWTCertType = "USER";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth JWT Issuer") &&
                    base.Remove(key)) {
                                    _OAuthJWTIssuer = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth JWT Subject") &&
                    base.Remove(key)) {
                                    _OAuthJWTSubject = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth Refresh Token") &&
                    base.Remove(key)) {
                                    _OAuthRefreshToken = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth Settings Location") &&
                    base.Remove(key)) {
                                    // Like the two cache paths, this default is a literal
                                    // %APPDATA% path, here to a file rather than a folder, stored
                                    // without expansion.
                                    _OAuthSettingsLocation = "%APPDATA%\\CData\\SharePoint Data Provider\\OAuthSettings.txt";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth Token Timestamp") &&
                    base.Remove(key)) {
                                    _OAuthTokenTimestamp = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "OAuth Verifier") &&
                    base.Remove(key)) {
                                    _OAuthVerifier = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Offline") &&
                    base.Remove(key)) {
                                    _Offline = false;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Other") &&
                    base.Remove(key)) {
                                    _Other = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Pagesize") &&
                    base.Remove(key)) {
                                    // The name compared is "Pagesize" as one word; a caller
                                    // passing another spelling reaches this branch only if
                                    // _comparer treats the two as equal. The field resets to 1000.
                                    _Pagesize = 1000;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Password") &&
                    base.Remove(key)) {
                                    _Password = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Pool Idle Timeout") &&
                    base.Remove(key)) {
                                    // Each pool setting is reset on its own with no cross-check.
                                    // With Pool Min Size 150 and Pool Max Size 200, removing only
                                    // Pool Max Size leaves min 150 and max 100.
                                    _PoolIdleTimeout = 60;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Pool Max Size") &&
                    base.Remove(key)) {
                                    _PoolMaxSize = 100;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Pool Min Size") &&
                    base.Remove(key)) {
                                    // Pool Min Size resets to 1, while Pool Idle Timeout and Pool
                                    // Wait Time reset to 60 and Pool Max Size to 100.
                                    _PoolMinSize = 1;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Pool Wait Time") &&
                    base.Remove(key)) {
                                    _PoolWaitTime = 60;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Proxy Auth Scheme") &&
                    base.Remove(key)) {
                                    // Proxy Auth Scheme resets to "BASIC" and Proxy SSL Type below
                                    // to "AUTO". The proxy server, port, user, password and
                                    // exceptions reset separately, so removing one proxy key
                                    // leaves the rest untouched.
                                    _ProxyAuthScheme = "BASIC";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Proxy Auto Detect") &&
                    base.Remove(key)) {
                                    _ProxyAutoDetect = true;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Proxy Exceptions") &&
                    base.Remove(key)) {
                                    _ProxyExceptions = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Proxy Password") &&
                    base.Remove(key)) {
                                    _ProxyPassword = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Proxy Port") &&
                    base.Remove(key)) {
                                    // Proxy Port resets to 80, unlike Firewall Port above, which
                                    // resets to 0.
                                    _ProxyPort = 80;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Proxy Server") &&
                    base.Remove(key)) {
                                    _ProxyServer = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Proxy SSL Type") &&
                    base.Remove(key)) {
                                    _ProxySSLType = "AUTO";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Proxy User") &&
                    base.Remove(key)) {
                                    _ProxyUser = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Pseudo Columns") &&
                    base.Remove(key)) {
                                    _PseudoColumns = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Readonly") &&
                    base.Remove(key)) {
                                    _Readonly = false;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "RTK") &&
                    base.Remove(key)) {
                                    // RTK is matched and reset like any other string setting, to
                                    // the empty string.
                                    _RTK = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Schema") &&
                    base.Remove(key)) {
                                    _Schema = "SOAP";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Scope") &&
                    base.Remove(key)) {
                                    _Scope = "NONE";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Share Point Edition") &&
                    base.Remove(key)) {
                                    // The key compared is "Share Point Edition" with a space
                                    // between Share and Point, although the field is
                                    // _SharePointEdition. The reset value is "SharePoint
                                    // OnPremise", text that includes a space.
                                    _SharePointEdition = "SharePoint OnPremise";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Show Hidden Columns") &&
                    base.Remove(key)) {
                                    _ShowHiddenColumns = false;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Show Predefined Columns") &&
                    base.Remove(key)) {
                                    _ShowPredefinedColumns = true;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Show Version Views") &&
                    base.Remove(key)) {
                                    _ShowVersionViews = false;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "SSL Client Cert") &&
                    base.Remove(key)) {
                                    _SSLClientCert = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "SSL Client Cert Password") &&
                    base.Remove(key)) {
                                    _SSLClientCertPassword = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "SSL Client Cert Subject") &&
                    base.Remove(key)) {
                                    // The four SSL client certificate branches reset
                                    // independently: the subject returns to "*", the type to
                                    // "USER", and the certificate and its password to the empty
                                    // string.
                                    _SSLClientCertSubject = "*";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "SSL Client Cert Type") &&
                    base.Remove(key)) {
                                    _SSLClientCertType = "USER";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "SSL Server Cert") &&
                    base.Remove(key)) {
                                    _SSLServerCert = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "SSO Domain") &&
                    base.Remove(key)) {
                                    _SSODomain = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "SSO Login URL") &&
                    base.Remove(key)) {
                                    _SSOLoginURL = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "SSO Properties") &&
                    base.Remove(key)) {
                                    _SSOProperties = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "STSURL") &&
                    base.Remove(key)) {
                                    // "STSURL" is compared as one word with no spaces, unlike most
                                    // names in the chain, so a spaced spelling matches here only
                                    // if _comparer ignores spaces.
                                    _STSURL = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Support Enhanced SQL") &&
                    base.Remove(key)) {
                                    _SupportEnhancedSQL = true;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Tables") &&
                    base.Remove(key)) {
                                    _Tables = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Timeout") &&
                    base.Remove(key)) {
                                    // Timeout resets to 60. "Timeout" is compared exactly as
                                    // written, so "Pool Idle Timeout" and "Pool Wait Time" have
                                    // their own branches.
                                    _Timeout = 60;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "URL") &&
                    base.Remove(key)) {
                                    _URL = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Use Connection Pooling") &&
                    base.Remove(key)) {
                                    // Use Connection Pooling resets to false independently of the
                                    // pool size and timeout fields, which keep whatever values
                                    // they currently hold.
                                    _UseConnectionPooling = false;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Use Display Names") &&
                    base.Remove(key)) {
                                    _UseDisplayNames = true;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Use NTLMV1") &&
                    base.Remove(key)) {
                                    _UseNTLMV1 = false;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "User") &&
                    base.Remove(key)) {
                                    _User = "";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Use Simple Names") &&
                    base.Remove(key)) {
                                    _UseSimpleNames = false;
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Verbosity") &&
                    base.Remove(key)) {
                                    // Verbosity is stored as text, so the reset value is the
                                    // string "1", not an integer.
                                    _Verbosity = "1";
                                    return true;
                            } else if (0 == _comparer.Compare(key, "Views") &&
                    base.Remove(key)) {
                                    // Views is the last name in the chain, so a call for it, or
                                    // for any key that matches no name, compares against all 96
                                    // names before reaching the end.
                                    _Views = "";
                                    return true;
                            }
                // Reached for a key that matches no listed name, where base.Remove is never called
                // and the base dictionary is left unchanged, and for a listed key the base
                // reported absent. For example, Remove("Foo") fails all 96 comparisons and returns
                // false with no field changed.
                return false;
        }
    }
}
