/*
 * Looks up a connection-string setting by name and returns its current value, along with whether
 * the name is one the builder recognizes. The incoming key is first normalized: whatever the
 * shared regex matches is stripped out and the result is lowercased. It is then compared through
 * _comparer against a fixed set of lowercase names, each tied to one typed property of the
 * builder. Names outside that set fall through to two checks that read the UndocumentedProperties
 * dictionary: names listed in ProviderUndocumentedPropertyList, and names with the _persist_
 * prefix. Any other name yields false with a null value.
 */
using System.Data.Common;
using System.Data.Sql;
using System;

namespace System.Data.CData.OData {
	public partial class ODataConnectionStringBuilder : DbConnectionStringBuilder
	{
		/// <summary>
		/// Overrides the base lookup so that recognized names are answered by the typed properties,
		/// not only by the raw key/value store inherited from DbConnectionStringBuilder. A true
		/// result means the name is recognized, not that a value was ever assigned, so callers that
		/// need to tell the two apart must inspect value.
		/// </summary>
		public override bool TryGetValue(string key, out Object value) {
			// Normalization happens before any comparison, so every literal below is written in
			// lowercase and must stay that way. A mixed-case literal would never match unless
			// _comparer ignores case. The reassigned key is also what the dictionary lookups at
			// the end use, so UndocumentedProperties entries are found only if stored under the
			// same normalized form.
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			// Assigned up front so the out parameter already holds null on the final false return,
			// and in the _persist_ branch when no stored entry exists.
			value = null;
			
			// The 102 named checks run in alphabetical order, and the first match returns at once,
			// so each name maps to exactly one property. A key that normalizes to authscheme fails
			// this authkey test, matches on the second test, and returns the AuthScheme getter's
			// result with true. A key of views is reached only after 101 failed comparisons.
			if(_comparer.Compare(key, "authkey") == 0) {
				value = AuthKey;
				return true;
			}
			else if(_comparer.Compare(key, "authscheme") == 0) {
				value = AuthScheme;
				return true;
			}
			else if(_comparer.Compare(key, "authtoken") == 0) {
				value = AuthToken;
				return true;
			}
			else if(_comparer.Compare(key, "autocache") == 0) {
				value = AutoCache;
				return true;
			}
			else if(_comparer.Compare(key, "azureadtenant") == 0) {
				value = AzureADTenant;
				return true;
			}
			else if(_comparer.Compare(key, "azureresource") == 0) {
				value = AzureResource;
				return true;
			}
			else if(_comparer.Compare(key, "azuretenant") == 0) {
				value = AzureTenant;
				return true;
			}
			else if(_comparer.Compare(key, "browsableschemas") == 0) {
				value = BrowsableSchemas;
				return true;
			}
			else if(_comparer.Compare(key, "cacheconnection") == 0) {
				value = CacheConnection;
				return true;
			}
			else if(_comparer.Compare(key, "cachelocation") == 0) {
				value = CacheLocation;
				return true;
			}
			else if(_comparer.Compare(key, "cachemetadata") == 0) {
				value = CacheMetadata;
				return true;
			}
			else if(_comparer.Compare(key, "cacheprovider") == 0) {
				value = CacheProvider;
				return true;
			}
			else if(_comparer.Compare(key, "cachetolerance") == 0) {
				value = CacheTolerance;
				return true;
			}
			else if(_comparer.Compare(key, "callbackurl") == 0) {
				value = CallbackURL;
				return true;
			}
			else if(_comparer.Compare(key, "connectionlifetime") == 0) {
				value = ConnectionLifeTime;
				return true;
			}
			else if(_comparer.Compare(key, "continueonerror") == 0) {
				value = ContinueOnError;
				return true;
			}
			else if(_comparer.Compare(key, "cookies") == 0) {
				value = Cookies;
				return true;
			}
			else if(_comparer.Compare(key, "customheaders") == 0) {
				value = CustomHeaders;
				return true;
			}
			else if(_comparer.Compare(key, "customurlparams") == 0) {
				value = CustomUrlParams;
				return true;
			}
			else if(_comparer.Compare(key, "dataformat") == 0) {
				value = DataFormat;
				return true;
			}
			else if(_comparer.Compare(key, "enableatomicbatchoperations") == 0) {
				value = EnableAtomicBatchOperations;
				return true;
			}
			else if(_comparer.Compare(key, "feedurl") == 0) {
				value = FeedURL;
				return true;
			}
			else if(_comparer.Compare(key, "firewallpassword") == 0) {
				value = FirewallPassword;
				return true;
			}
			else if(_comparer.Compare(key, "firewallport") == 0) {
				// Whatever the getter yields is stored in the Object out parameter, boxed if the
				// property is a value type. Nothing in this method converts it to a string.
				value = FirewallPort;
				return true;
			}
			else if(_comparer.Compare(key, "firewallserver") == 0) {
				value = FirewallServer;
				return true;
			}
			else if(_comparer.Compare(key, "firewalltype") == 0) {
				value = FirewallType;
				return true;
			}
			else if(_comparer.Compare(key, "firewalluser") == 0) {
				value = FirewallUser;
				return true;
			}
			else if(_comparer.Compare(key, "includenavigationparentcolumns") == 0) {
				value = IncludeNavigationParentColumns;
				return true;
			}
			else if(_comparer.Compare(key, "includereferencecolumn") == 0) {
				value = IncludeReferenceColumn;
				return true;
			}
			else if(_comparer.Compare(key, "initiateoauth") == 0) {
				value = InitiateOAuth;
				return true;
			}
			else if(_comparer.Compare(key, "kerberoskdc") == 0) {
				value = KerberosKDC;
				return true;
			}
			else if(_comparer.Compare(key, "kerberoskeytabfile") == 0) {
				value = KerberosKeytabFile;
				return true;
			}
			else if(_comparer.Compare(key, "kerberosrealm") == 0) {
				value = KerberosRealm;
				return true;
			}
			else if(_comparer.Compare(key, "kerberosservicekdc") == 0) {
				value = KerberosServiceKDC;
				return true;
			}
			else if(_comparer.Compare(key, "kerberosservicerealm") == 0) {
				value = KerberosServiceRealm;
				return true;
			}
			else if(_comparer.Compare(key, "kerberosspn") == 0) {
				value = KerberosSPN;
				return true;
			}
			else if(_comparer.Compare(key, "kerberosticketcache") == 0) {
				value = KerberosTicketCache;
				return true;
			}
			else if(_comparer.Compare(key, "location") == 0) {
				// Compare must return 0 for the whole normalized key, so cachelocation and
				// oauthsettingslocation do not land here even though they end in location. Each of
				// them has its own branch.
				value = Location;
				return true;
			}
			else if(_comparer.Compare(key, "logfile") == 0) {
				value = Logfile;
				return true;
			}
			else if(_comparer.Compare(key, "logmodules") == 0) {
				value = LogModules;
				return true;
			}
			else if(_comparer.Compare(key, "maxlogfilecount") == 0) {
				value = MaxLogFileCount;
				return true;
			}
			else if(_comparer.Compare(key, "maxlogfilesize") == 0) {
				value = MaxLogFileSize;
				return true;
			}
			else if(_comparer.Compare(key, "maxrows") == 0) {
				value = MaxRows;
				return true;
			}
			else if(_comparer.Compare(key, "navigationpropertiesasviews") == 0) {
				value = NavigationPropertiesAsViews;
				return true;
			}
			else if(_comparer.Compare(key, "oauthaccesstoken") == 0) {
				value = OAuthAccessToken;
				return true;
			}
			else if(_comparer.Compare(key, "oauthaccesstokensecret") == 0) {
				value = OAuthAccessTokenSecret;
				return true;
			}
			else if(_comparer.Compare(key, "oauthaccesstokenurl") == 0) {
				// Names sharing a prefix, such as oauthaccesstoken, oauthaccesstokensecret and
				// oauthaccesstokenurl, do not shadow each other, because a branch is taken only on
				// a whole-name match.
				value = OAuthAccessTokenURL;
				return true;
			}
			else if(_comparer.Compare(key, "oauthauthorizationurl") == 0) {
				value = OAuthAuthorizationURL;
				return true;
			}
			else if(_comparer.Compare(key, "oauthclientid") == 0) {
				value = OAuthClientId;
				return true;
			}
			else if(_comparer.Compare(key, "oauthclientsecret") == 0) {
				value = OAuthClientSecret;
				return true;
			}
			else if(_comparer.Compare(key, "oauthgranttype") == 0) {
				value = OAuthGrantType;
				return true;
			}
			else if(_comparer.Compare(key, "oauthincludecallbackurl") == 0) {
				value = OAuthIncludeCallbackURL;
				return true;
			}
			else if(_comparer.Compare(key, "oauthparams") == 0) {
				value = OAuthParams;
				return true;
			}
			else if(_comparer.Compare(key, "oauthpasswordgrantmode") == 0) {
				value = OAuthPasswordGrantMode;
				return true;
			}
			else if(_comparer.Compare(key, "oauthrefreshtoken") == 0) {
				value = OAuthRefreshToken;
				return true;
			}
			else if(_comparer.Compare(key, "oauthrefreshtokenurl") == 0) {
				value = OAuthRefreshTokenURL;
				return true;
			}
			else if(_comparer.Compare(key, "oauthrequesttokenurl") == 0) {
				value = OAuthRequestTokenURL;
				return true;
			}
			else if(_comparer.Compare(key, "oauthsettingslocation") == 0) {
				value = OAuthSettingsLocation;
				return true;
			}
			else if(_comparer.Compare(key, "oauthverifier") == 0) {
				value = OAuthVerifier;
				return true;
			}
			else if(_comparer.Compare(key, "oauthversion") == 0) {
				value = OAuthVersion;
				return true;
			}
			else if(_comparer.Compare(key, "odataversion") == 0) {
				value = ODataVersion;
				return true;
			}
			else if(_comparer.Compare(key, "offline") == 0) {
				value = Offline;
				return true;
			}
			else if(_comparer.Compare(key, "other") == 0) {
				value = Other;
				return true;
			}
			else if(_comparer.Compare(key, "pagesize") == 0) {
				value = Pagesize;
				return true;
			}
			else if(_comparer.Compare(key, "password") == 0) {
				// Secret-bearing settings such as this one are returned exactly like any other
				// setting. This method applies no masking or redaction.
				value = Password;
				return true;
			}
			else if(_comparer.Compare(key, "poolidletimeout") == 0) {
				value = PoolIdleTimeout;
				return true;
			}
			else if(_comparer.Compare(key, "poolmaxsize") == 0) {
				value = PoolMaxSize;
				return true;
			}
			else if(_comparer.Compare(key, "poolminsize") == 0) {
				value = PoolMinSize;
				return true;
			}
			else if(_comparer.Compare(key, "poolwaittime") == 0) {
				value = PoolWaitTime;
				return true;
			}
			else if(_comparer.Compare(key, "proxyauthscheme") == 0) {
				value = ProxyAuthScheme;
				return true;
			}
			else if(_comparer.Compare(key, "proxyautodetect") == 0) {
				value = ProxyAutoDetect;
				return true;
			}
			else if(_comparer.Compare(key, "proxyexceptions") == 0) {
				value = ProxyExceptions;
				return true;
			}
			else if(_comparer.Compare(key, "proxypassword") == 0) {
				value = ProxyPassword;
				return true;
			}
			else if(_comparer.Compare(key, "proxyport") == 0) {
				value = ProxyPort;
				return true;
			}
			else if(_comparer.Compare(key, "proxyserver") == 0) {
				value = ProxyServer;
				return true;
			}
			else if(_comparer.Compare(key, "proxyssltype") == 0) {
				value = ProxySSLType;
				return true;
			}
			else if(_comparer.Compare(key, "proxyuser") == 0) {
				value = ProxyUser;
				return true;
			}
			else if(_comparer.Compare(key, "pseudocolumns") == 0) {
				value = PseudoColumns;
				return true;
			}
			else if(_comparer.Compare(key, "readonly") == 0) {
				value = Readonly;
				return true;
			}
			else if(_comparer.Compare(key, "rtk") == 0) {
				value = RTK;
				return true;
			}
			else if(_comparer.Compare(key, "servertimezone") == 0) {
				value = ServerTimeZone;
				return true;
			}
			else if(_comparer.Compare(key, "sharepointssodomain") == 0) {
				value = SharePointSSODomain;
				return true;
			}
			else if(_comparer.Compare(key, "sharepointusesso") == 0) {
				value = SharePointUseSSO;
				return true;
			}
			else if(_comparer.Compare(key, "sslclientcert") == 0) {
				value = SSLClientCert;
				return true;
			}
			else if(_comparer.Compare(key, "sslclientcertpassword") == 0) {
				value = SSLClientCertPassword;
				return true;
			}
			else if(_comparer.Compare(key, "sslclientcertsubject") == 0) {
				value = SSLClientCertSubject;
				return true;
			}
			else if(_comparer.Compare(key, "sslclientcerttype") == 0) {
				value = SSLClientCertType;
				return true;
			}
			else if(_comparer.Compare(key, "sslservercert") == 0) {
				value = SSLServerCert;
				return true;
			}
			else if(_comparer.Compare(key, "storedproceduresasviews") == 0) {
				value = StoredProceduresAsViews;
				return true;
			}
			else if(_comparer.Compare(key, "supportenhancedsql") == 0) {
				value = SupportEnhancedSQL;
				return true;
			}
			else if(_comparer.Compare(key, "supportsexpand") == 0) {
				value = SupportsExpand;
				return true;
			}
			else if(_comparer.Compare(key, "supportsformulas") == 0) {
				value = SupportsFormulas;
				return true;
			}
			else if(_comparer.Compare(key, "tables") == 0) {
				// Adding a new setting means adding a branch with its lowercase name and the
				// matching property. Without a branch, the name would fall through to the
				// undocumented checks below and most likely return false.
				value = Tables;
				return true;
			}
			else if(_comparer.Compare(key, "timeout") == 0) {
				value = Timeout;
				return true;
			}
			else if(_comparer.Compare(key, "url") == 0) {
				value = URL;
				return true;
			}
			else if(_comparer.Compare(key, "useclientsidepaging") == 0) {
				value = UseClientSidePaging;
				return true;
			}
			else if(_comparer.Compare(key, "useconnectionpooling") == 0) {
				value = UseConnectionPooling;
				return true;
			}
			else if(_comparer.Compare(key, "useetags") == 0) {
				value = UseEtags;
				return true;
			}
			else if(_comparer.Compare(key, "user") == 0) {
				// Distinct from firewalluser and proxyuser, which are matched by their own full
				// names earlier in the chain.
				value = User;
				return true;
			}
			else if(_comparer.Compare(key, "usesimplenames") == 0) {
				value = UseSimpleNames;
				return true;
			}
			else if(_comparer.Compare(key, "verbosity") == 0) {
				value = Verbosity;
				return true;
			}
			else if(_comparer.Compare(key, "views") == 0) {
				value = Views;
				return true;
			}
			else if(ProviderUndocumentedPropertyList.Contains(key)) {
				// ContainsKey is checked before indexing, so an absent name yields null instead of
				// relying on the indexer for a missing key.
				if(UndocumentedProperties.ContainsKey(key)) {
					value = UndocumentedProperties[key];
				} else {
					// Leaves value null so the caller sees the name as known but unset.
					value = null;
				}
				
				return true;
			}
			else if(key.StartsWith("_persist_")) {
				if(UndocumentedProperties.ContainsKey(key)) {
					value = UndocumentedProperties[key];
				}
				// Returns true whether or not an entry was found. When none exists, value keeps
				// the null assigned at the start.
				return true;
			}
			
			// Only names that match no named branch, are not in the undocumented list and lack the
			// _persist_ prefix reach here, with value still null from the start.
			return false;
		}
	}
}
