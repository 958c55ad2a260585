/*
 * Maps one connection-string keyword and its value onto a typed property of the builder. The key
 * is first normalized: whatever the shared regex matches is removed, and the rest is lowercased
 * with the invariant culture. The result is then compared through the shared _comparer against a
 * fixed run of lowercase keyword literals. The first literal that compares equal converts the
 * value with Convert.ToString, Convert.ToBoolean or Convert.ToInt32 and assigns it through the
 * matching property. Keys outside that run fall through to the ProviderUndocumentedPropertyList
 * check, and matches there are kept as strings in the UndocumentedProperties collection. The
 * boolean result says whether the key was recognized, and conversion failures are not caught here.
 */
namespace System.Data.CData.REST {
    public partial class RESTConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder {
        /// <summary>
        /// Returns true once the key is recognized and its value assigned, and false when neither
        /// the keyword literals nor the undocumented list know the key. A bad value never produces
        /// false. If Convert cannot turn the value into the target type, the exception leaves this
        /// method. In that case no property has changed, because the conversion is evaluated as the
        /// setter's argument before the setter runs.
        /// </summary>
        private bool TrySetValue(string key, object value) {
            // Reassigning the parameter means every later comparison, and the key stored in
            // UndocumentedProperties, uses the normalized form rather than the caller's spelling.
            // ToLowerInvariant keeps the result independent of the current culture. Under a
            // Turkish culture a plain ToLower turns "URI" into a dotless form that could fail to
            // equal the "uri" literal. If the regex removes nothing from "AuthScheme", the result
            // is "authscheme", which reaches the AuthScheme branch.
            key = regex.Replace(key, string.Empty).ToLowerInvariant();
            // Each branch compares the normalized key with a lowercase literal and counts a result
            // of zero as equal. The literals must stay lowercase to match what the previous step
            // produces. Every branch returns right after its assignment, so a later branch is
            // reached only by keys that no earlier literal equals, and one call sets at most one
            // property.
            if ((_comparer.Compare(key, "accesskey") == 0)) {
                // Convert.ToString gives the text form of the object value, so a number such as 42
                // arrives as "42". String-typed keywords like this one therefore accept any input
                // without a conversion error at this step.
                AccessKey = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "apikey") == 0)) {
                ApiKey = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "authkey") == 0)) {
                AuthKey = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "authscheme") == 0)) {
                AuthScheme = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "authtoken") == 0)) {
                AuthToken = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "autocache") == 0)) {
                // Convert.ToBoolean passes a bool through unchanged and parses the strings "true"
                // and "false" regardless of case. For numeric inputs, zero maps to false and
                // anything else to true. A string such as "yes" or "1" throws FormatException, and
                // the method then exits without assigning AutoCache.
                AutoCache = Convert.ToBoolean(value);
                return true;
            }
            if ((_comparer.Compare(key, "awsaccesskey") == 0)) {
                AWSAccessKey = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "awsprincipalarn") == 0)) {
                AWSPrincipalArn = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "awsregion") == 0)) {
                AWSRegion = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "awsrolearn") == 0)) {
                AWSRoleARN = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "awssecretkey") == 0)) {
                AWSSecretKey = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "awssessiontoken") == 0)) {
                AWSSessionToken = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "azureaccesskey") == 0)) {
                AzureAccessKey = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "azureenvironment") == 0)) {
                AzureEnvironment = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "azuresharedaccesssignature") == 0)) {
                AzureSharedAccessSignature = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "azurestorageaccount") == 0)) {
                AzureStorageAccount = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "azuretenant") == 0)) {
                AzureTenant = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "backwardscompatibilitymode") == 0)) {
                // Same boolean conversion as AutoCache: a connection string holding
                // "BackwardsCompatibilityMode=1" fails here, because "1" reaches this branch as
                // text rather than as a number.
                BackwardsCompatibilityMode = Convert.ToBoolean(value);
                return true;
            }
            if ((_comparer.Compare(key, "browsableschemas") == 0)) {
                BrowsableSchemas = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "cacheconnection") == 0)) {
                CacheConnection = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "cachelocation") == 0)) {
                CacheLocation = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "cachemetadata") == 0)) {
                CacheMetadata = Convert.ToBoolean(value);
                return true;
            }
            if ((_comparer.Compare(key, "cacheprovider") == 0)) {
                CacheProvider = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "cachetolerance") == 0)) {
                // Convert.ToInt32 throws FormatException on text such as "abc" and
                // OverflowException outside the Int32 range, for example "3000000000". A double is
                // rounded to the nearest integer, with ties going to the even one, so 2.5 becomes
                // 2 and 3.5 becomes 4.
                CacheTolerance = Convert.ToInt32(value);
                return true;
            }
            if ((_comparer.Compare(key, "callbackurl") == 0)) {
                CallbackURL = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "charset") == 0)) {
                Charset = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "clientculture") == 0)) {
                ClientCulture = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "connectionlifetime") == 0)) {
                ConnectionLifeTime = Convert.ToInt32(value);
                return true;
            }
            if ((_comparer.Compare(key, "culture") == 0)) {
                Culture = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "customheaders") == 0)) {
                CustomHeaders = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "customurlparams") == 0)) {
                CustomUrlParams = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "datamodel") == 0)) {
                DataModel = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "datasource") == 0)) {
                DataSource = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "directoryretrievaldepth") == 0)) {
                // Although the name suggests a count, this value is kept as text, so a non-numeric
                // entry such as "all" is accepted by this method without any numeric check.
                DirectoryRetrievalDepth = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "excludefiles") == 0)) {
                ExcludeFiles = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "firewallpassword") == 0)) {
                FirewallPassword = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "firewallport") == 0)) {
                // Uses the same Int32 conversion as the other numeric keywords, so "8080" becomes
                // 8080. A negative or very large port that still fits in Int32 passes this step,
                // because this method does no range check before the setter.
                FirewallPort = Convert.ToInt32(value);
                return true;
            }
            if ((_comparer.Compare(key, "firewallserver") == 0)) {
                FirewallServer = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "firewalltype") == 0)) {
                FirewallType = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "firewalluser") == 0)) {
                FirewallUser = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "flattenarrays") == 0)) {
                // FlattenArrays is stored as text, while FlattenObjects below goes through
                // Convert.ToBoolean. The two similar keywords therefore accept different inputs:
                // "true" works for both, but "5" works only for this one.
                FlattenArrays = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "flattenobjects") == 0)) {
                FlattenObjects = Convert.ToBoolean(value);
                return true;
            }
            if ((_comparer.Compare(key, "format") == 0)) {
                Format = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "generateschemafiles") == 0)) {
                GenerateSchemaFiles = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "includedropboxteamresources") == 0)) {
                // Another Convert.ToBoolean keyword, so an empty value throws FormatException
                // here, whereas the same empty value under a string keyword is simply stored.
                IncludeDropboxTeamResources = Convert.ToBoolean(value);
                return true;
            }
            if ((_comparer.Compare(key, "includefiles") == 0)) {
                IncludeFiles = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "initiateoauth") == 0)) {
                InitiateOAuth = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "jsonformat") == 0)) {
                JSONFormat = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "kerberoskdc") == 0)) {
                KerberosKDC = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "kerberoskeytabfile") == 0)) {
                KerberosKeytabFile = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "kerberosrealm") == 0)) {
                KerberosRealm = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "kerberosservicekdc") == 0)) {
                KerberosServiceKDC = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "kerberosservicerealm") == 0)) {
                KerberosServiceRealm = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "kerberosspn") == 0)) {
                KerberosSPN = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "kerberosticketcache") == 0)) {
                KerberosTicketCache = Convert.ToString(value);
                return true;
            }
            // The check is equality on the whole key, not a prefix or suffix test. So "location"
            // does not capture "cachelocation" or "oauthsettingslocation" even though it ends both
            // of them, and each of those reaches its own branch.
            if ((_comparer.Compare(key, "location") == 0)) {
                Location = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "logfile") == 0)) {
                Logfile = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "logmodules") == 0)) {
                LogModules = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "maxlogfilecount") == 0)) {
                MaxLogFileCount = Convert.ToInt32(value);
                return true;
            }
            if ((_comparer.Compare(key, "maxlogfilesize") == 0)) {
                // Unlike MaxLogFileCount just above, which must convert to Int32, this size is
                // stored as text. A value carrying a unit suffix therefore passes this step
                // without a conversion error.
                MaxLogFileSize = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "maxrows") == 0)) {
                // Converted to Int32 like the other numeric keywords. A value of 0 or a negative
                // number is assigned as given, since this method does not check it against any
                // range.
                MaxRows = Convert.ToInt32(value);
                return true;
            }
            if ((_comparer.Compare(key, "metadatadiscoveryuri") == 0)) {
                MetadataDiscoveryURI = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "mfaserialnumber") == 0)) {
                MFASerialNumber = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "mfatoken") == 0)) {
                MFAToken = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthaccesstoken") == 0)) {
                OAuthAccessToken = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthaccesstokensecret") == 0)) {
                OAuthAccessTokenSecret = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthaccesstokenurl") == 0)) {
                OAuthAccessTokenURL = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthauthorizationurl") == 0)) {
                OAuthAuthorizationURL = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthclientid") == 0)) {
                OAuthClientId = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthclientsecret") == 0)) {
                OAuthClientSecret = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthexpiresin") == 0)) {
                // OAuthExpiresIn, and OAuthTokenTimestamp further down, are kept as strings, so
                // any numeric meaning they carry is not checked or parsed by this method.
                OAuthExpiresIn = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthgranttype") == 0)) {
                OAuthGrantType = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthincludecallbackurl") == 0)) {
                // Boolean conversion, so only a real bool, a number, or the text "true" or "false"
                // in any letter case is accepted for this keyword.
                OAuthIncludeCallbackURL = Convert.ToBoolean(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthjwtcert") == 0)) {
                OAuthJWTCert = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthjwtcertpassword") == 0)) {
                OAuthJWTCertPassword = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthjwtcertsubject") == 0)) {
                OAuthJWTCertSubject = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthjwtcerttype") == 0)) {
                OAuthJWTCertType = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthjwtissuer") == 0)) {
                OAuthJWTIssuer = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthjwtsubject") == 0)) {
                OAuthJWTSubject = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthparams") == 0)) {
                OAuthParams = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthpasswordgrantmode") == 0)) {
                OAuthPasswordGrantMode = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthrefreshtoken") == 0)) {
                OAuthRefreshToken = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthrefreshtokenurl") == 0)) {
                OAuthRefreshTokenURL = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthrequesttokenurl") == 0)) {
                OAuthRequestTokenURL = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthsettingslocation") == 0)) {
                OAuthSettingsLocation = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthtokentimestamp") == 0)) {
                OAuthTokenTimestamp = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthverifier") == 0)) {
                OAuthVerifier = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "oauthversion") == 0)) {
                OAuthVersion = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "offline") == 0)) {
                // Offline takes the same Convert.ToBoolean path. A failing value throws before the
                // assignment, so the property keeps whatever it held before the call.
                Offline = Convert.ToBoolean(value);
                return true;
            }
            if ((_comparer.Compare(key, "oraclenamespace") == 0)) {
                OracleNamespace = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "other") == 0)) {
                Other = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "pagesize") == 0)) {
                // The keyword "pagesize" maps to the property spelled Pagesize, and its value must
                // convert to Int32.
                Pagesize = Convert.ToInt32(value);
                return true;
            }
            if ((_comparer.Compare(key, "password") == 0)) {
                Password = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "poolidletimeout") == 0)) {
                // The four pool keywords are converted one at a time and independently. Nothing in
                // this method checks that PoolMinSize stays at or below PoolMaxSize, so
                // "poolminsize=10;poolmaxsize=5" assigns both values as given.
                PoolIdleTimeout = Convert.ToInt32(value);
                return true;
            }
            if ((_comparer.Compare(key, "poolmaxsize") == 0)) {
                PoolMaxSize = Convert.ToInt32(value);
                return true;
            }
            if ((_comparer.Compare(key, "poolminsize") == 0)) {
                PoolMinSize = Convert.ToInt32(value);
                return true;
            }
            if ((_comparer.Compare(key, "poolwaittime") == 0)) {
                PoolWaitTime = Convert.ToInt32(value);
                return true;
            }
            if ((_comparer.Compare(key, "projectid") == 0)) {
                ProjectId = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "proxyauthscheme") == 0)) {
                ProxyAuthScheme = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "proxyautodetect") == 0)) {
                ProxyAutoDetect = Convert.ToBoolean(value);
                return true;
            }
            if ((_comparer.Compare(key, "proxyexceptions") == 0)) {
                ProxyExceptions = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "proxypassword") == 0)) {
                ProxyPassword = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "proxyport") == 0)) {
                ProxyPort = Convert.ToInt32(value);
                return true;
            }
            if ((_comparer.Compare(key, "proxyserver") == 0)) {
                ProxyServer = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "proxyssltype") == 0)) {
                ProxySSLType = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "proxyuser") == 0)) {
                ProxyUser = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "pseudocolumns") == 0)) {
                PseudoColumns = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "qualifycolumns") == 0)) {
                QualifyColumns = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "readonly") == 0)) {
                Readonly = Convert.ToBoolean(value);
                return true;
            }
            if ((_comparer.Compare(key, "rowscandepth") == 0)) {
                // RowScanDepth is stored as text, like DirectoryRetrievalDepth, so a number and a
                // word are both accepted here.
                RowScanDepth = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "rtk") == 0)) {
                RTK = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "secretkey") == 0)) {
                SecretKey = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "sharepointedition") == 0)) {
                SharePointEdition = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "simpleuploadlimit") == 0)) {
                // SimpleUploadLimit is kept as a string, so no Int32 range limit applies to it at
                // this step.
                SimpleUploadLimit = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "sshauthmode") == 0)) {
                SSHAuthMode = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "sshclientcert") == 0)) {
                SSHClientCert = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "sshclientcertpassword") == 0)) {
                SSHClientCertPassword = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "sshclientcerttype") == 0)) {
                SSHClientCertType = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "sslclientcert") == 0)) {
                SSLClientCert = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "sslclientcertpassword") == 0)) {
                SSLClientCertPassword = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "sslclientcertsubject") == 0)) {
                SSLClientCertSubject = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "sslclientcerttype") == 0)) {
                SSLClientCertType = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "sslmode") == 0)) {
                SSLMode = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "sslservercert") == 0)) {
                SSLServerCert = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "ssologinurl") == 0)) {
                SSOLoginURL = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "ssoproperties") == 0)) {
                SSOProperties = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "storagebaseurl") == 0)) {
                StorageBaseURL = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "supportenhancedsql") == 0)) {
                // Boolean conversion, with the same rule: "true" or "false" as text, or a bool or
                // numeric value.
                SupportEnhancedSQL = Convert.ToBoolean(value);
                return true;
            }
            if ((_comparer.Compare(key, "tables") == 0)) {
                Tables = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "timeout") == 0)) {
                // Timeout is converted to Int32. A fractional input such as 30.5 from a numeric
                // type is rounded to 30 by the even-tie rule before assignment.
                Timeout = Convert.ToInt32(value);
                return true;
            }
            if ((_comparer.Compare(key, "typedetectionscheme") == 0)) {
                TypeDetectionScheme = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "uri") == 0)) {
                // Because the match is whole-key equality, "uri" and "uriseparator" stay distinct
                // even though one starts the other, and each sets its own property.
                URI = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "uriseparator") == 0)) {
                URISeparator = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "useconnectionpooling") == 0)) {
                // UseConnectionPooling is assigned independently of the pool size keywords above.
                // Each call handles a single key, so the order of keywords in a connection string
                // does not affect how this method treats any one of them.
                UseConnectionPooling = Convert.ToBoolean(value);
                return true;
            }
            if ((_comparer.Compare(key, "user") == 0)) {
                User = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "usevirtualhosting") == 0)) {
                UseVirtualHosting = Convert.ToBoolean(value);
                return true;
            }
            if ((_comparer.Compare(key, "verbosity") == 0)) {
                Verbosity = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "views") == 0)) {
                Views = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "xmlformat") == 0)) {
                XMLFormat = Convert.ToString(value);
                return true;
            }
            if ((_comparer.Compare(key, "xpath") == 0)) {
                XPath = Convert.ToString(value);
                return true;
            }
            // Reached only when no keyword literal matched. The lookup uses the stripped,
            // lowercased key, so the list is searched with the normalized form and not the
            // caller's original spelling.
            if (ProviderUndocumentedPropertyList.Contains(key)) {
                // Checking first sends a repeated key to the indexer, which overwrites, instead of
                // to Add. So when a key is set more than once, the last value wins. Keys that
                // normalize to the same text, such as "Foo" and "FOO" if the regex leaves both
                // unchanged, share one entry.
                if (UndocumentedProperties.ContainsKey(key)) {
                    // Values kept here are always stored as strings whatever their original type,
                    // so a bool true is stored as "True" through Convert.ToString.
                    UndocumentedProperties[key] = Convert.ToString(value);
                }
                else {
                    UndocumentedProperties.Add(key, Convert.ToString(value));
                }
                // Both the overwrite path and the add path report the key as recognized.
                return true;
            }
            // False means the key is unknown both to the keyword branches and to the undocumented
            // list. Nothing was assigned and the value was never converted, so an unknown key
            // cannot throw a conversion error.
            return false;
        }
    }
}
