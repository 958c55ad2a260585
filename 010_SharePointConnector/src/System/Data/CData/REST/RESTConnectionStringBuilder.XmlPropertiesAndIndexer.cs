/*
 * Provides the builder's XML Format and XPath settings, the string indexer, Clear, and the Keys
 * list. Each property keeps its value in a private backing field and also passes it to SetValue
 * under a spaced keyword such as "XML Format". Keyword access through the indexer goes through
 * TryGetValue and TrySetValue and throws the exception from InvalidKeyword when they report false.
 * Clear restores every backing field and then empties the base dictionary. Keys builds the full
 * list of accepted keywords on first use and caches it in _validKeyWords.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;

namespace System.Data.CData.REST {
    public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder {

        /// <summary>
        /// The DefaultValue of "XML" is the same value Clear assigns to _XMLFormat, so a cleared
        /// builder shows this property as unchanged. CandidateValue offers XML and XMLTABLE to the
        /// designer through the attached converter. RefreshProperties.All makes a property grid
        /// re-read every property after an edit.
        /// </summary>
        [DefaultValue("XML")]
        [TypeConverterAttribute(typeof(RESTConnectionStringBuilderConverter))]
        [CandidateValue("XML,XMLTABLE")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("XML Format")]
        [Description("Specifies the format of the XML document.")]
        [Category("Connection")]
        public string XMLFormat { 
          // Reads the backing field, not the base dictionary, so the getter reflects the last
          // assignment through this property or the "XML Format" value restored by Clear.
          get{
            return _XMLFormat;
          }

          // The setter does not check the value against the candidate list, so any string,
          // including null, is stored as given.
          set {
            // The field is written before SetValue, so the getter already returns the new value
            // even if SetValue then throws.
            _XMLFormat = value;
            // This key must stay spelled exactly like the "XML Format" entry in Keys and the
            // DisplayName, or the indexer and the property will refer to different entries.
            SetValue("XML Format", value);
          }
        }

        /// <summary>
        /// The DefaultValue of "" matches the empty string Clear assigns to _XPath, so an unset
        /// XPath and a cleared one look the same to a designer.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("")]
        [DisplayName("XPath")]
        [Description("The XPath of an element that repeats at the same height within the XML/JSON document (used to split the document into multiple rows).")]
        [Category("Connection")]
        public string XPath { 
          // Like XMLFormat, this returns the cached field rather than looking up the dictionary.
          get{
            return _XPath;
          }

          // No validation of the XPath syntax happens here, so an empty or malformed expression is
          // stored unchanged.
          set {
            _XPath = value;
            // "XPath" is the same spelling used in the Keys list, so indexer access with that
            // keyword and this property address the same entry.
            SetValue("XPath", value);
          }
        }

        /// <summary>
        /// Replaces the base indexer so that both reading and writing go through the builder's own
        /// keyword handling rather than the base dictionary alone.
        /// </summary>
        public override object this[string key] {
            get {
              object value = null;
              // Whenever TryGetValue reports false, the throw expression raises the exception
              // built by InvalidKeyword instead of returning null, so a caller must pass a keyword
              // the builder recognizes.
              return TryGetValue(key, out value) ? value : throw InvalidKeyword(key);
            }

            set {
                // A false result from TrySetValue raises the same InvalidKeyword exception, so a
                // rejected keyword is never stored silently.
                if (!TrySetValue(key, value)) { throw InvalidKeyword(key); }
            }
        }

        /// <summary>
        /// Resets the backing fields without calling SetValue, then empties the base dictionary with
        /// base.Clear, so no earlier value stays stored under these names. Each value here
        /// should match the DefaultValue attribute on the matching property, or designers will
        /// report a freshly cleared builder as changed.
        /// </summary>
        public override void Clear() {
            // These fields are assigned directly instead of through their properties, so no
            // SetValue calls are made during the reset.
            _AccessKey = "";
            _ApiKey = "";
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
            _BackwardsCompatibilityMode = false;
            _BrowsableSchemas = "";
            _CacheConnection = "";
            // The %APPDATA% token is kept literally in the string; nothing in this method expands
            // it.
            _CacheLocation = "%APPDATA%\\CData\\REST Data Provider";
            _CacheMetadata = false;
            _CacheProvider = "";
            // A cache tolerance of 600 is an int, as are the other numeric defaults such as
            // _Pagesize 1000 and _Timeout 60.
            _CacheTolerance = 600;
            _CallbackURL = "";
            _Charset = "UTF-8";
            _ClientCulture = "";
            // Zero is the reset value for _ConnectionLifeTime, and the same zero is used for
            // _FirewallPort below.
            _ConnectionLifeTime = 0;
            _Culture = "";
            _CustomHeaders = "";
            _CustomUrlParams = "";
            _DataModel = "Document";
            _DataSource = "";
            // This depth is stored as the string "-1", while _MaxLogFileCount and _MaxRows take
            // the int -1, so each field's type has to be kept when its default is changed.
            _DirectoryRetrievalDepth = "-1";
            _ExcludeFiles = "";
            _FirewallPassword = "";
            _FirewallPort = 0;
            _FirewallServer = "";
            _FirewallType = "NONE";
            _FirewallUser = "";
            _FlattenArrays = "";
            _FlattenObjects = true;
            _Format = "JSON";
            _GenerateSchemaFiles = "Never";
            _IncludeDropboxTeamResources = false;
            _IncludeFiles = "TXT,TAB";
            _InitiateOAuth = "OFF";
            _JSONFormat = "JSON";
            _KerberosKDC = "";
            _KerberosKeytabFile = "";
            _KerberosRealm = "";
            _KerberosServiceKDC = "";
            _KerberosServiceRealm = "";
            _KerberosSPN = "";
            _KerberosTicketCache = "";
            _Location = "%APPDATA%\\CData\\REST Data Provider\\Schema";
            _Logfile = "";
            _LogModules = "";
            _MaxLogFileCount = -1;
            // The size limit is a string carrying its unit, "100MB", not a byte count.
            _MaxLogFileSize = "100MB";
            _MaxRows = -1;
            _MetadataDiscoveryURI = "";
            _MFASerialNumber = "";
            _MFAToken = "";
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
            _OAuthSettingsLocation = "%APPDATA%\\CData\\REST Data Provider\\OAuthSettings.txt";
            _OAuthTokenTimestamp = "";
            _OAuthVerifier = "";
            _OAuthVersion = "Disabled";

            _Offline = false;
            _OracleNamespace = "";
            _Other = "";
            _Pagesize = 1000;
            _Password = "";
            // The pool defaults set an idle timeout of 60, a maximum of 100, a minimum of 1 and a
            // wait time of 60, so the minimum stays below the maximum after a reset.
            _PoolIdleTimeout = 60;
            _PoolMaxSize = 100;
            _PoolMinSize = 1;
            _PoolWaitTime = 60;
            _ProjectId = "";
            _ProxyAuthScheme = "BASIC";
            _ProxyAutoDetect = true;
            _ProxyExceptions = "";
            _ProxyPassword = "";
            _ProxyPort = 80;
            _ProxyServer = "";
            _ProxySSLType = "AUTO";
            _ProxyUser = "";
            _PseudoColumns = "";
            _QualifyColumns = "none";
            _Readonly = false;
            // The row scan depth is the string "100", not an int, matching how
            // _DirectoryRetrievalDepth is held as a string.
            _RowScanDepth = "100";
            _RTK = "";
            _SecretKey = "";
            _SharePointEdition = "SharePointOnline";
            _SimpleUploadLimit = "";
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
            _SupportEnhancedSQL = true;
            _Tables = "";
            _Timeout = 60;
            _TypeDetectionScheme = "RowScan";
            _URI = "";
            _URISeparator = ",";
            _UseConnectionPooling = false;
            _User = "";
            _UseVirtualHosting = true;
            // Verbosity is likewise reset to the string "1" rather than a number.
            _Verbosity = "1";
            _Views = "";
            _XMLFormat = "XML";
            _XPath = "";
            // The undocumented-properties holder is set to null rather than emptied, so code that
            // reads it after Clear has to allow for null.
            _undocumentedProperties = null;
            // base.Clear runs last, after all fields are reset, and it does not touch
            // _validKeyWords, so the cached Keys list survives a Clear.
            base.Clear();
        }

        /// <summary>
        /// Unlike the base Keys, which lists only keys currently stored, this returns every
        /// accepted keyword whether or not it has been set.
        /// </summary>
        public override ICollection Keys {
            get {
                // The list is built only while _validKeyWords is null; every later call returns
                // the instance built by the first call.
                if (_validKeyWords == null) {
                  // The 140 keywords follow the same order as the fields reset in Clear, each in
                  // its spaced form, for example "XML Format" for _XMLFormat and "URI Separator"
                  // for _URISeparator.
                  var validKeyWordsValues = new List<string>();
                    validKeyWordsValues.Add("Access Key");
                    validKeyWordsValues.Add("Api Key");
                    validKeyWordsValues.Add("Auth Key");
                    validKeyWordsValues.Add("Auth Scheme");
                    validKeyWordsValues.Add("Auth Token");
                    validKeyWordsValues.Add("Auto Cache");
                    validKeyWordsValues.Add("AWS Access Key");
                    validKeyWordsValues.Add("AWS Principal Arn");
                    validKeyWordsValues.Add("AWS Region");
                    validKeyWordsValues.Add("AWS Role ARN");
                    validKeyWordsValues.Add("AWS Secret Key");
                    validKeyWordsValues.Add("AWS Session Token");
                    validKeyWordsValues.Add("Azure Access Key");
                    validKeyWordsValues.Add("Azure Environment");
                    validKeyWordsValues.Add("Azure Shared Access Signature");
                    validKeyWordsValues.Add("Azure Storage Account");
                    validKeyWordsValues.Add("Azure Tenant");
                    validKeyWordsValues.Add("Backwards Compatibility Mode");
                    validKeyWordsValues.Add("Browsable Schemas");
                    validKeyWordsValues.Add("Cache Connection");
                    validKeyWordsValues.Add("Cache Location");
                    validKeyWordsValues.Add("Cache Metadata");
                    validKeyWordsValues.Add("Cache Provider");
                    validKeyWordsValues.Add("Cache Tolerance");
                    validKeyWordsValues.Add("Callback URL");
                    validKeyWordsValues.Add("Charset");
                    validKeyWordsValues.Add("Client Culture");
                    validKeyWordsValues.Add("Connection Life Time");
                    validKeyWordsValues.Add("Culture");
                    validKeyWordsValues.Add("Custom Headers");
                    validKeyWordsValues.Add("Custom Url Params");
                    validKeyWordsValues.Add("Data Model");
                    validKeyWordsValues.Add("Data Source");
                    validKeyWordsValues.Add("Directory Retrieval Depth");
                    validKeyWordsValues.Add("Exclude Files");
                    validKeyWordsValues.Add("Firewall Password");
                    validKeyWordsValues.Add("Firewall Port");
                    validKeyWordsValues.Add("Firewall Server");
                    validKeyWordsValues.Add("Firewall Type");
                    validKeyWordsValues.Add("Firewall User");
                    validKeyWordsValues.Add("Flatten Arrays");
                    validKeyWordsValues.Add("Flatten Objects");
                    validKeyWordsValues.Add("Format");
                    validKeyWordsValues.Add("Generate Schema Files");
                    validKeyWordsValues.Add("Include Dropbox Team Resources");
                    validKeyWordsValues.Add("Include Files");
                    validKeyWordsValues.Add("Initiate OAuth");
                    validKeyWordsValues.Add("JSON Format");
                    validKeyWordsValues.Add("Kerberos KDC");
                    validKeyWordsValues.Add("Kerberos Keytab File");
                    validKeyWordsValues.Add("Kerberos Realm");
                    validKeyWordsValues.Add("Kerberos Service KDC");
                    validKeyWordsValues.Add("Kerberos Service Realm");
                    validKeyWordsValues.Add("Kerberos SPN");
                    validKeyWordsValues.Add("Kerberos Ticket Cache");
                    validKeyWordsValues.Add("Location");
                    validKeyWordsValues.Add("Logfile");
                    validKeyWordsValues.Add("Log Modules");
                    validKeyWordsValues.Add("Max Log File Count");
                    validKeyWordsValues.Add("Max Log File Size");
                    validKeyWordsValues.Add("Max Rows");
                    validKeyWordsValues.Add("Metadata Discovery URI");
                    validKeyWordsValues.Add("MFA Serial Number");
                    validKeyWordsValues.Add("MFA Token");
                    validKeyWordsValues.Add("OAuth Access Token");
                    validKeyWordsValues.Add("OAuth Access Token Secret");
                    validKeyWordsValues.Add("OAuth Access Token URL");
                    validKeyWordsValues.Add("OAuth Authorization URL");
                    validKeyWordsValues.Add("OAuth Client Id");
                    validKeyWordsValues.Add("OAuth Client Secret");
                    validKeyWordsValues.Add("OAuth Expires In");
                    validKeyWordsValues.Add("OAuth Grant Type");
                    validKeyWordsValues.Add("OAuth Include Callback URL");
                    validKeyWordsValues.Add("OAuth JWT Cert");
                    validKeyWordsValues.Add("OAuth JWT Cert Password");
                    validKeyWordsValues.Add("OAuth JWT Cert Subject");
                    validKeyWordsValues.Add("OAuth JWT Cert Type");
                    validKeyWordsValues.Add("OAuth JWT Issuer");
                    validKeyWordsValues.Add("OAuth JWT Subject");
                    validKeyWordsValues.Add("OAuth Params");
                    validKeyWordsValues.Add("OAuth Password Grant Mode");
                    validKeyWordsValues.Add("OAuth Refresh Token");
                    validKeyWordsValues.Add("OAuth Refresh Token URL");
                    validKeyWordsValues.Add("OAuth Request Token URL");
                    validKeyWordsValues.Add("OAuth Settings Location");
                    validKeyWordsValues.Add("OAuth Token Timestamp");
                    validKeyWordsValues.Add("OAuth Verifier");
                    validKeyWordsValues.Add("OAuth Version");
                    validKeyWordsValues.Add("Offline");
                    validKeyWordsValues.Add("Oracle Namespace");
                    validKeyWordsValues.Add("Other");
                    validKeyWordsValues.Add("Pagesize");
                    validKeyWordsValues.Add("Password");
                    validKeyWordsValues.Add("Pool Idle Timeout");
                    validKeyWordsValues.Add("Pool Max Size");
                    validKeyWordsValues.Add("Pool Min Size");
                    validKeyWordsValues.Add("Pool Wait Time");
                    validKeyWordsValues.Add("Project Id");
                    validKeyWordsValues.Add("Proxy Auth Scheme");
                    validKeyWordsValues.Add("Proxy Auto Detect");
                    validKeyWordsValues.Add("Proxy Exceptions");
                    validKeyWordsValues.Add("Proxy Password");
                    validKeyWordsValues.Add("Proxy Port");
                    validKeyWordsValues.Add("Proxy Server");
                    validKeyWordsValues.Add("Proxy SSL Type");
                    validKeyWordsValues.Add("Proxy User");
                    validKeyWordsValues.Add("Pseudo Columns");
                    validKeyWordsValues.Add("Qualify Columns");
                    validKeyWordsValues.Add("Readonly");
                    validKeyWordsValues.Add("Row Scan Depth");
                    validKeyWordsValues.Add("RTK");
                    validKeyWordsValues.Add("Secret Key");
                    // The spaced form splits the name into "Share Point Edition", so a lookup
                    // under a differently spaced spelling has to be handled by the indexer's
                    // keyword methods rather than this list.
                    validKeyWordsValues.Add("Share Point Edition");
                    validKeyWordsValues.Add("Simple Upload Limit");
                    validKeyWordsValues.Add("SSH Auth Mode");
                    validKeyWordsValues.Add("SSH Client Cert");
                    validKeyWordsValues.Add("SSH Client Cert Password");
                    validKeyWordsValues.Add("SSH Client Cert Type");
                    validKeyWordsValues.Add("SSL Client Cert");
                    validKeyWordsValues.Add("SSL Client Cert Password");
                    validKeyWordsValues.Add("SSL Client Cert Subject");
                    validKeyWordsValues.Add("SSL Client Cert Type");
                    validKeyWordsValues.Add("SSL Mode");
                    validKeyWordsValues.Add("SSL Server Cert");
                    validKeyWordsValues.Add("SSO Login URL");
                    validKeyWordsValues.Add("SSO Properties");
                    validKeyWordsValues.Add("Storage Base URL");
                    validKeyWordsValues.Add("Support Enhanced SQL");
                    validKeyWordsValues.Add("Tables");
                    validKeyWordsValues.Add("Timeout");
                    validKeyWordsValues.Add("Type Detection Scheme");
                    validKeyWordsValues.Add("URI");
                    validKeyWordsValues.Add("URI Separator");
                    validKeyWordsValues.Add("Use Connection Pooling");
                    validKeyWordsValues.Add("User");
                    validKeyWordsValues.Add("Use Virtual Hosting");
                    validKeyWordsValues.Add("Verbosity");
                    validKeyWordsValues.Add("Views");
                    validKeyWordsValues.Add("XML Format");
                    validKeyWordsValues.Add("XPath");
                    // ToArray copies the list into an array and ReadOnlyCollection wraps it, so
                    // callers cannot add or remove keywords through the returned ICollection.
                    _validKeyWords = new System.Collections.ObjectModel.ReadOnlyCollection<string>(validKeyWordsValues.ToArray());
                }
                // The same cached collection is returned every time, so callers that compare or
                // store it see one shared instance.
                return _validKeyWords;
            }
        }
    }
}
