/*
 * Resolves a connection-string keyword to its current value for this builder, overriding the base
 * DbConnectionStringBuilder lookup. The incoming key is first normalized by the class's regex and
 * by invariant lowercasing. It then runs down an if-else chain that compares it through _comparer
 * with fixed lowercase keyword literals, each tied to one typed property whose getter supplies the
 * value. Keys that match no literal fall through to a ProviderUndocumentedPropertyList check and
 * then to a "_persist_" prefix check, and both of these read the UndocumentedProperties store. The
 * result is true whenever the key is recognized, even if the value produced is null, and false
 * only when every test fails.
 */
using System;
using System.Drawing.Design;
using System.Data.Common;
using System.Linq;

namespace System.Data.CData.REST
{
    public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder
    {
        /// <summary>
        /// Takes any caller spelling of a keyword and gives back the value behind it. A true result
        /// means the normalized key was recognized, not that a value was set: a matched property
        /// getter may return null, and both fallback branches return true with a null value when
        /// the store holds no entry. False is returned only after all the named comparisons and
        /// both fallbacks have failed, and value is then null.
        /// </summary>
        public override bool TryGetValue(string key, out object value)
        {
            // The parameter is overwritten with the normalized form, so every later test uses it,
            // including the hidden-setting list and the persistence prefix. The caller's own
            // string is not changed. Lowercasing with the invariant culture means the result does
            // not depend on the current thread's culture. Any text matched by regex is removed
            // before the lowercasing.
            key = regex.Replace(key, string.Empty).ToLowerInvariant();
            // The out parameter must be assigned on every path before a return, or the method does
            // not compile. This early null is what the caller receives from the final false path,
            // and from the "_persist_" branch when no stored entry exists.
            value = null;
            // The literals in this chain are compared against the normalized key, so each must be
            // written as normalization would leave it: lowercase, and without anything the regex
            // removes. A literal with an uppercase letter could match only if _comparer itself
            // ignores case. For example, a caller passing "AccessKey" gets "accesskey" after
            // lowercasing (provided the regex leaves it unchanged) and stops here. The comparisons
            // run in order and the first zero result wins, so a key near the end, such as "xpath",
            // waits for every earlier comparison to fail.
            if (_comparer.Compare(key, "accesskey") == 0)
            {
                // The getter's result is handed back as an object. If the property has a value
                // type, this assignment boxes it, so the caller must unbox or convert it back to
                // the property's own type.
                value = this.AccessKey;
                // Each matched branch returns at once, so no later test runs for a key that hits a
                // named literal, including the fallback lookups.
                return true;
            }
            else if (_comparer.Compare(key, "apikey") == 0)
            {
                value = this.ApiKey;
                return true;
            }
            else if (_comparer.Compare(key, "authkey") == 0)
            {
                value = this.AuthKey;
                return true;
            }
            else if (_comparer.Compare(key, "authscheme") == 0)
            {
                value = this.AuthScheme;
                return true;
            }
            else if (_comparer.Compare(key, "authtoken") == 0)
            {
                value = this.AuthToken;
                return true;
            }
            else if (_comparer.Compare(key, "autocache") == 0)
            {
                // Every branch from here on follows the same three steps: compare, copy the
                // getter's value, return true. This method has no try or catch, so an exception
                // thrown by a getter reaches the TryGetValue caller unchanged.
                value = this.AutoCache;
                return true;
            }
            else if (_comparer.Compare(key, "awsaccesskey") == 0)
            {
                // The AWS-prefixed keywords sit in alphabetical order with the rest of the chain.
                // As long as _comparer reports zero only for equal strings, order does not decide
                // which branch matches, because each test compares the whole normalized key
                // against the whole literal. "awsaccesskey" therefore never lands in the earlier
                // "accesskey" branch.
                value = this.AWSAccessKey;
                return true;
            }
            else if (_comparer.Compare(key, "awsprincipalarn") == 0)
            {
                value = this.AWSPrincipalArn;
                return true;
            }
            else if (_comparer.Compare(key, "awsregion") == 0)
            {
                value = this.AWSRegion;
                return true;
            }
            else if (_comparer.Compare(key, "awsrolearn") == 0)
            {
                value = this.AWSRoleARN;
                return true;
            }
            else if (_comparer.Compare(key, "awssecretkey") == 0)
            {
                value = this.AWSSecretKey;
                return true;
            }
            else if (_comparer.Compare(key, "awssessiontoken") == 0)
            {
                value = this.AWSSessionToken;
                return true;
            }
            else if (_comparer.Compare(key, "azureaccesskey") == 0)
            {
                value = this.AzureAccessKey;
                return true;
            }
            else if (_comparer.Compare(key, "azureenvironment") == 0)
            {
                value = this.AzureEnvironment;
                return true;
            }
            else if (_comparer.Compare(key, "azuresharedaccesssignature") == 0)
            {
                value = this.AzureSharedAccessSignature;
                return true;
            }
            else if (_comparer.Compare(key, "azurestorageaccount") == 0)
            {
                value = this.AzureStorageAccount;
                return true;
            }
            else if (_comparer.Compare(key, "azuretenant") == 0)
            {
                value = this.AzureTenant;
                return true;
            }
            else if (_comparer.Compare(key, "backwardscompatibilitymode") == 0)
            {
                value = this.BackwardsCompatibilityMode;
                return true;
            }
            else if (_comparer.Compare(key, "browsableschemas") == 0)
            {
                value = this.BrowsableSchemas;
                return true;
            }
            else if (_comparer.Compare(key, "cacheconnection") == 0)
            {
                value = this.CacheConnection;
                return true;
            }
            else if (_comparer.Compare(key, "cachelocation") == 0)
            {
                value = this.CacheLocation;
                return true;
            }
            else if (_comparer.Compare(key, "cachemetadata") == 0)
            {
                value = this.CacheMetadata;
                return true;
            }
            else if (_comparer.Compare(key, "cacheprovider") == 0)
            {
                value = this.CacheProvider;
                return true;
            }
            else if (_comparer.Compare(key, "cachetolerance") == 0)
            {
                value = this.CacheTolerance;
                return true;
            }
            else if (_comparer.Compare(key, "callbackurl") == 0)
            {
                value = this.CallbackURL;
                return true;
            }
            else if (_comparer.Compare(key, "charset") == 0)
            {
                value = this.Charset;
                return true;
            }
            else if (_comparer.Compare(key, "clientculture") == 0)
            {
                value = this.ClientCulture;
                return true;
            }
            else if (_comparer.Compare(key, "connectionlifetime") == 0)
            {
                // The literal is all lowercase while the property it reads is spelled
                // ConnectionLifeTime. The same holds for Logfile, Pagesize and Readonly further
                // down. Only the literal has to follow the normalized form, so the property name
                // may use any casing.
                value = this.ConnectionLifeTime;
                return true;
            }
            else if (_comparer.Compare(key, "culture") == 0)
            {
                value = this.Culture;
                return true;
            }
            else if (_comparer.Compare(key, "customheaders") == 0)
            {
                value = this.CustomHeaders;
                return true;
            }
            else if (_comparer.Compare(key, "customurlparams") == 0)
            {
                value = this.CustomUrlParams;
                return true;
            }
            else if (_comparer.Compare(key, "datamodel") == 0)
            {
                value = this.DataModel;
                return true;
            }
            else if (_comparer.Compare(key, "datasource") == 0)
            {
                value = this.DataSource;
                return true;
            }
            else if (_comparer.Compare(key, "directoryretrievaldepth") == 0)
            {
                value = this.DirectoryRetrievalDepth;
                return true;
            }
            else if (_comparer.Compare(key, "excludefiles") == 0)
            {
                value = this.ExcludeFiles;
                return true;
            }
            else if (_comparer.Compare(key, "firewallpassword") == 0)
            {
                value = this.FirewallPassword;
                return true;
            }
            else if (_comparer.Compare(key, "firewallport") == 0)
            {
                value = this.FirewallPort;
                return true;
            }
            else if (_comparer.Compare(key, "firewallserver") == 0)
            {
                value = this.FirewallServer;
                return true;
            }
            else if (_comparer.Compare(key, "firewalltype") == 0)
            {
                value = this.FirewallType;
                return true;
            }
            else if (_comparer.Compare(key, "firewalluser") == 0)
            {
                value = this.FirewallUser;
                return true;
            }
            else if (_comparer.Compare(key, "flattenarrays") == 0)
            {
                value = this.FlattenArrays;
                return true;
            }
            else if (_comparer.Compare(key, "flattenobjects") == 0)
            {
                value = this.FlattenObjects;
                return true;
            }
            else if (_comparer.Compare(key, "format") == 0)
            {
                value = this.Format;
                return true;
            }
            else if (_comparer.Compare(key, "generateschemafiles") == 0)
            {
                value = this.GenerateSchemaFiles;
                return true;
            }
            else if (_comparer.Compare(key, "includedropboxteamresources") == 0)
            {
                value = this.IncludeDropboxTeamResources;
                return true;
            }
            else if (_comparer.Compare(key, "includefiles") == 0)
            {
                value = this.IncludeFiles;
                return true;
            }
            else if (_comparer.Compare(key, "initiateoauth") == 0)
            {
                value = this.InitiateOAuth;
                return true;
            }
            else if (_comparer.Compare(key, "jsonformat") == 0)
            {
                value = this.JSONFormat;
                return true;
            }
            else if (_comparer.Compare(key, "kerberoskdc") == 0)
            {
                value = this.KerberosKDC;
                return true;
            }
            else if (_comparer.Compare(key, "kerberoskeytabfile") == 0)
            {
                value = this.KerberosKeytabFile;
                return true;
            }
            else if (_comparer.Compare(key, "kerberosrealm") == 0)
            {
                value = this.KerberosRealm;
                return true;
            }
            else if (_comparer.Compare(key, "kerberosservicekdc") == 0)
            {
                value = this.KerberosServiceKDC;
                return true;
            }
            else if (_comparer.Compare(key, "kerberosservicerealm") == 0)
            {
                value = this.KerberosServiceRealm;
                return true;
            }
            else if (_comparer.Compare(key, "kerberosspn") == 0)
            {
                value = this.KerberosSPN;
                return true;
            }
            else if (_comparer.Compare(key, "kerberosticketcache") == 0)
            {
                value = this.KerberosTicketCache;
                return true;
            }
            else if (_comparer.Compare(key, "location") == 0)
            {
                value = this.Location;
                return true;
            }
            else if (_comparer.Compare(key, "logfile") == 0)
            {
                value = this.Logfile;
                return true;
            }
            else if (_comparer.Compare(key, "logmodules") == 0)
            {
                value = this.LogModules;
                return true;
            }
            else if (_comparer.Compare(key, "maxlogfilecount") == 0)
            {
                value = this.MaxLogFileCount;
                return true;
            }
            else if (_comparer.Compare(key, "maxlogfilesize") == 0)
            {
                value = this.MaxLogFileSize;
                return true;
            }
            else if (_comparer.Compare(key, "maxrows") == 0)
            {
                value = this.MaxRows;
                return true;
            }
            else if (_comparer.Compare(key, "metadatadiscoveryuri") == 0)
            {
                value = this.MetadataDiscoveryURI;
                return true;
            }
            else if (_comparer.Compare(key, "mfaserialnumber") == 0)
            {
                value = this.MFASerialNumber;
                return true;
            }
            else if (_comparer.Compare(key, "mfatoken") == 0)
            {
                value = this.MFAToken;
                return true;
            }
            else if (_comparer.Compare(key, "oauthaccesstoken") == 0)
            {
                // The OAuth keywords form the longest run in the chain. Several share a prefix,
                // such as "oauthaccesstoken", "oauthaccesstokensecret" and "oauthaccesstokenurl".
                // Each one still needs a whole-key match, so their relative order affects only how
                // many comparisons run before a hit.
                value = this.OAuthAccessToken;
                return true;
            }
            else if (_comparer.Compare(key, "oauthaccesstokensecret") == 0)
            {
                value = this.OAuthAccessTokenSecret;
                return true;
            }
            else if (_comparer.Compare(key, "oauthaccesstokenurl") == 0)
            {
                value = this.OAuthAccessTokenURL;
                return true;
            }
            else if (_comparer.Compare(key, "oauthauthorizationurl") == 0)
            {
                value = this.OAuthAuthorizationURL;
                return true;
            }
            else if (_comparer.Compare(key, "oauthclientid") == 0)
            {
                value = this.OAuthClientId;
                return true;
            }
            else if (_comparer.Compare(key, "oauthclientsecret") == 0)
            {
                value = this.OAuthClientSecret;
                return true;
            }
            else if (_comparer.Compare(key, "oauthexpiresin") == 0)
            {
                value = this.OAuthExpiresIn;
                return true;
            }
            else if (_comparer.Compare(key, "oauthgranttype") == 0)
            {
                value = this.OAuthGrantType;
                return true;
            }
            else if (_comparer.Compare(key, "oauthincludecallbackurl") == 0)
            {
                value = this.OAuthIncludeCallbackURL;
                return true;
            }
            else if (_comparer.Compare(key, "oauthjwtcert") == 0)
            {
                value = this.OAuthJWTCert;
                return true;
            }
            else if (_comparer.Compare(key, "oauthjwtcertpassword") == 0)
            {
                value = this.OAuthJWTCertPassword;
                return true;
            }
            else if (_comparer.Compare(key, "oauthjwtcertsubject") == 0)
            {
                value = this.OAuthJWTCertSubject;
                return true;
            }
            else if (_comparer.Compare(key, "oauthjwtcerttype") == 0)
            {
                value = this.OAuthJWTCertType;
                return true;
            }
            else if (_comparer.Compare(key, "oauthjwtissuer") == 0)
            {
                value = this.OAuthJWTIssuer;
                return true;
            }
            else if (_comparer.Compare(key, "oauthjwtsubject") == 0)
            {
                value = this.OAuthJWTSubject;
                return true;
            }
            else if (_comparer.Compare(key, "oauthparams") == 0)
            {
                value = this.OAuthParams;
                return true;
            }
            else if (_comparer.Compare(key, "oauthpasswordgrantmode") == 0)
            {
                value = this.OAuthPasswordGrantMode;
                return true;
            }
            else if (_comparer.Compare(key, "oauthrefreshtoken") == 0)
            {
                value = this.OAuthRefreshToken;
                return true;
            }
            else if (_comparer.Compare(key, "oauthrefreshtokenurl") == 0)
            {
                value = this.OAuthRefreshTokenURL;
                return true;
            }
            else if (_comparer.Compare(key, "oauthrequesttokenurl") == 0)
            {
                value = this.OAuthRequestTokenURL;
                return true;
            }
            else if (_comparer.Compare(key, "oauthsettingslocation") == 0)
            {
                value = this.OAuthSettingsLocation;
                return true;
            }
            else if (_comparer.Compare(key, "oauthtokentimestamp") == 0)
            {
                value = this.OAuthTokenTimestamp;
                return true;
            }
            else if (_comparer.Compare(key, "oauthverifier") == 0)
            {
                value = this.OAuthVerifier;
                return true;
            }
            else if (_comparer.Compare(key, "oauthversion") == 0)
            {
                value = this.OAuthVersion;
                return true;
            }
            else if (_comparer.Compare(key, "offline") == 0)
            {
                value = this.Offline;
                return true;
            }
            else if (_comparer.Compare(key, "oraclenamespace") == 0)
            {
                value = this.OracleNamespace;
                return true;
            }
            else if (_comparer.Compare(key, "other") == 0)
            {
                // The keyword "other" is an ordinary named entry that reads the Other property. It
                // has no connection to the fallback branches at the end, which handle keys outside
                // this chain.
                value = this.Other;
                return true;
            }
            else if (_comparer.Compare(key, "pagesize") == 0)
            {
                value = this.Pagesize;
                return true;
            }
            else if (_comparer.Compare(key, "password") == 0)
            {
                value = this.Password;
                return true;
            }
            else if (_comparer.Compare(key, "poolidletimeout") == 0)
            {
                value = this.PoolIdleTimeout;
                return true;
            }
            else if (_comparer.Compare(key, "poolmaxsize") == 0)
            {
                value = this.PoolMaxSize;
                return true;
            }
            else if (_comparer.Compare(key, "poolminsize") == 0)
            {
                value = this.PoolMinSize;
                return true;
            }
            else if (_comparer.Compare(key, "poolwaittime") == 0)
            {
                value = this.PoolWaitTime;
                return true;
            }
            else if (_comparer.Compare(key, "projectid") == 0)
            {
                value = this.ProjectId;
                return true;
            }
            else if (_comparer.Compare(key, "proxyauthscheme") == 0)
            {
                value = this.ProxyAuthScheme;
                return true;
            }
            else if (_comparer.Compare(key, "proxyautodetect") == 0)
            {
                value = this.ProxyAutoDetect;
                return true;
            }
            else if (_comparer.Compare(key, "proxyexceptions") == 0)
            {
                value = this.ProxyExceptions;
                return true;
            }
            else if (_comparer.Compare(key, "proxypassword") == 0)
            {
                value = this.ProxyPassword;
                return true;
            }
            else if (_comparer.Compare(key, "proxyport") == 0)
            {
                value = this.ProxyPort;
                return true;
            }
            else if (_comparer.Compare(key, "proxyserver") == 0)
            {
                value = this.ProxyServer;
                return true;
            }
            else if (_comparer.Compare(key, "proxyssltype") == 0)
            {
                value = this.ProxySSLType;
                return true;
            }
            else if (_comparer.Compare(key, "proxyuser") == 0)
            {
                value = this.ProxyUser;
                return true;
            }
            else if (_comparer.Compare(key, "pseudocolumns") == 0)
            {
                value = this.PseudoColumns;
                return true;
            }
            else if (_comparer.Compare(key, "qualifycolumns") == 0)
            {
                value = this.QualifyColumns;
                return true;
            }
            else if (_comparer.Compare(key, "readonly") == 0)
            {
                value = this.Readonly;
                return true;
            }
            else if (_comparer.Compare(key, "rowscandepth") == 0)
            {
                value = this.RowScanDepth;
                return true;
            }
            else if (_comparer.Compare(key, "rtk") == 0)
            {
                value = this.RTK;
                return true;
            }
            else if (_comparer.Compare(key, "secretkey") == 0)
            {
                value = this.SecretKey;
                return true;
            }
            else if (_comparer.Compare(key, "sharepointedition") == 0)
            {
                value = this.SharePointEdition;
                return true;
            }
            else if (_comparer.Compare(key, "simpleuploadlimit") == 0)
            {
                value = this.SimpleUploadLimit;
                return true;
            }
            else if (_comparer.Compare(key, "sshauthmode") == 0)
            {
                value = this.SSHAuthMode;
                return true;
            }
            else if (_comparer.Compare(key, "sshclientcert") == 0)
            {
                value = this.SSHClientCert;
                return true;
            }
            else if (_comparer.Compare(key, "sshclientcertpassword") == 0)
            {
                value = this.SSHClientCertPassword;
                return true;
            }
            else if (_comparer.Compare(key, "sshclientcerttype") == 0)
            {
                value = this.SSHClientCertType;
                return true;
            }
            else if (_comparer.Compare(key, "sslclientcert") == 0)
            {
                value = this.SSLClientCert;
                return true;
            }
            else if (_comparer.Compare(key, "sslclientcertpassword") == 0)
            {
                value = this.SSLClientCertPassword;
                return true;
            }
            else if (_comparer.Compare(key, "sslclientcertsubject") == 0)
            {
                value = this.SSLClientCertSubject;
                return true;
            }
            else if (_comparer.Compare(key, "sslclientcerttype") == 0)
            {
                value = this.SSLClientCertType;
                return true;
            }
            else if (_comparer.Compare(key, "sslmode") == 0)
            {
                value = this.SSLMode;
                return true;
            }
            else if (_comparer.Compare(key, "sslservercert") == 0)
            {
                value = this.SSLServerCert;
                return true;
            }
            else if (_comparer.Compare(key, "ssologinurl") == 0)
            {
                value = this.SSOLoginURL;
                return true;
            }
            else if (_comparer.Compare(key, "ssoproperties") == 0)
            {
                value = this.SSOProperties;
                return true;
            }
            else if (_comparer.Compare(key, "storagebaseurl") == 0)
            {
                value = this.StorageBaseURL;
                return true;
            }
            else if (_comparer.Compare(key, "supportenhancedsql") == 0)
            {
                value = this.SupportEnhancedSQL;
                return true;
            }
            else if (_comparer.Compare(key, "tables") == 0)
            {
                value = this.Tables;
                return true;
            }
            else if (_comparer.Compare(key, "timeout") == 0)
            {
                value = this.Timeout;
                return true;
            }
            else if (_comparer.Compare(key, "typedetectionscheme") == 0)
            {
                value = this.TypeDetectionScheme;
                return true;
            }
            else if (_comparer.Compare(key, "uri") == 0)
            {
                // The literal "uri" is also the start of "uriseparator", which is tested right
                // after it. A branch is taken only on a zero result for the whole key, so
                // "uriseparator" fails this test and reaches its own branch. Swapping the two
                // branches would not change any result.
                value = this.URI;
                return true;
            }
            else if (_comparer.Compare(key, "uriseparator") == 0)
            {
                value = this.URISeparator;
                return true;
            }
            else if (_comparer.Compare(key, "useconnectionpooling") == 0)
            {
                value = this.UseConnectionPooling;
                return true;
            }
            else if (_comparer.Compare(key, "user") == 0)
            {
                value = this.User;
                return true;
            }
            else if (_comparer.Compare(key, "usevirtualhosting") == 0)
            {
                value = this.UseVirtualHosting;
                return true;
            }
            else if (_comparer.Compare(key, "verbosity") == 0)
            {
                value = this.Verbosity;
                return true;
            }
            else if (_comparer.Compare(key, "views") == 0)
            {
                value = this.Views;
                return true;
            }
            else if (_comparer.Compare(key, "xmlformat") == 0)
            {
                value = this.XMLFormat;
                return true;
            }
            else if (_comparer.Compare(key, "xpath") == 0)
            {
                // This is the last named comparison. A new named keyword must be added as another
                // else-if before the ProviderUndocumentedPropertyList test. If its name were also
                // listed there, or began with "_persist_", a branch placed after those tests would
                // never be reached.
                value = this.XPath;
                return true;
            }
            else if (ProviderUndocumentedPropertyList.Contains(key))
            {
                // Reached only when no named literal matched. A name that appears both in the
                // chain and in ProviderUndocumentedPropertyList is therefore always served by its
                // property, never from UndocumentedProperties. Both lookups receive the normalized
                // key, so stored names match only if they are kept in that lowercase,
                // regex-stripped form. With no entry the method returns true and null, which a
                // caller cannot tell apart from an entry that holds null.
                if (UndocumentedProperties.ContainsKey(key))
                    value = UndocumentedProperties[key];
                else
                    value = null;
                // A listed name counts as recognized whether or not the store has a value for it.
                // Returning false here would make an unset listed keyword look the same as a
                // misspelled one.
                return true;
            }
            else if (key.StartsWith("_persist_"))
            {
                // The prefix test runs on the lowercased key. For example, "_PERSIST_token"
                // becomes "_persist_token" and takes this branch, so the entry is looked up under
                // the lowercase name.
                if (UndocumentedProperties.ContainsKey(key))
                    value = UndocumentedProperties[key];
                // As in the listed branch, any key with the prefix is accepted. When
                // UndocumentedProperties has no entry, value keeps the null assigned at the start
                // and the method still returns true. A key that is both listed and prefixed never
                // reaches this test, but it gets the same answer either way, since both branches
                // read the same store.
                return true;
            }
            // Reached only when the normalized key matched no literal, is absent from
            // ProviderUndocumentedPropertyList and lacks the "_persist_" prefix, so value is still
            // the null from the start. For example, a misspelled "Timout" lowercases to "timout"
            // (provided the regex leaves it unchanged). It fails every comparison, including
            // "timeout", and ends here with false.
            return false;
        }
    }
}
