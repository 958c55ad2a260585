/*
 * Maps a connection-string keyword to the current value of the matching builder property,
 * overriding the base DbConnectionStringBuilder lookup. The incoming key is normalized once and
 * then compared against a fixed chain of lowercase keyword literals; the first match copies that
 * property's getter result into value and returns true. A key that matches no documented keyword
 * gets two more checks, both answered from the UndocumentedProperties dictionary: membership in
 * ProviderUndocumentedPropertyList, then a "_persist_" prefix. Any other key yields false with
 * value left null.
 */
using System.Data.Common;
using System;

namespace System.Data.CData.SharePoint {
	/// <summary>
	/// Builds connection strings for the SharePoint ADO.NET Provider.
	/// </summary>
	/**
	 * Use the corresponding properties to set the connection properties like 
	 * AuthScheme and User.
	 */
	public partial class SharePointConnectionStringBuilder : DbConnectionStringBuilder {
		/// <summary>
		/// Reports a recognized key with true even when its stored value is null, so callers must
		/// not read true as "has a value". The result for documented keywords is read through the
		/// property getters, so it reflects whatever those getters return rather than a raw
		/// dictionary entry.
		/// </summary>
		public override bool TryGetValue(string key, out object value)
		{
			// The key is rewritten by the regex field and then lowercased with the invariant
			// culture, so every literal below is written in lowercase. For example, a key the
			// regex leaves unchanged, "CacheLocation", becomes "cachelocation" and matches that
			// branch. The parameter is reassigned, so later checks all see the normalized form.
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			// Assigning null first satisfies the out-parameter rule and guarantees that the final
			// false return leaves value as null instead of an unassigned variable.
			value = null;
			// Each comparison must return exactly zero for a match, so a keyword is matched as a
			// whole string and never by prefix or substring. Because the keys are distinct, the
			// order of these documented branches does not change which property is chosen.
			if (_comparer.Compare(key, "authscheme") == 0)
			{
				// The property value is stored in an object, so value types such as flags or
				// numbers arrive boxed and callers need to cast them back.
				value = AuthScheme;
				return true;
			}
			if (_comparer.Compare(key, "autocache") == 0)
			{
				value = AutoCache;
				return true;
			}
			if (_comparer.Compare(key, "azureenvironment") == 0)
			{
				value = AzureEnvironment;
				return true;
			}
			if (_comparer.Compare(key, "azuretenant") == 0)
			{
				value = AzureTenant;
				return true;
			}
			if (_comparer.Compare(key, "browsableschemas") == 0)
			{
				value = BrowsableSchemas;
				return true;
			}
			if (_comparer.Compare(key, "cacheconnection") == 0)
			{
				value = CacheConnection;
				return true;
			}
			if (_comparer.Compare(key, "cachelocation") == 0)
			{
				value = CacheLocation;
				return true;
			}
			if (_comparer.Compare(key, "cachemetadata") == 0)
			{
				value = CacheMetadata;
				return true;
			}
			if (_comparer.Compare(key, "cacheprovider") == 0)
			{
				value = CacheProvider;
				return true;
			}
			if (_comparer.Compare(key, "cachetolerance") == 0)
			{
				value = CacheTolerance;
				return true;
			}
			if (_comparer.Compare(key, "calculateddatatype") == 0)
			{
				value = CalculatedDataType;
				return true;
			}
			if (_comparer.Compare(key, "callbackurl") == 0)
			{
				value = CallbackURL;
				return true;
			}
			if (_comparer.Compare(key, "connectionlifetime") == 0)
			{
				value = ConnectionLifeTime;
				return true;
			}
			if (_comparer.Compare(key, "continueonerror") == 0)
			{
				value = ContinueOnError;
				return true;
			}
			if (_comparer.Compare(key, "createidcolumns") == 0)
			{
				value = CreateIDColumns;
				return true;
			}
			// Credential keywords are returned exactly as the property getter supplies them. This
			// method applies no masking, so anything that displays the looked-up values shows them
			// in full.
			if (_comparer.Compare(key, "firewallpassword") == 0)
			{
				value = FirewallPassword;
				return true;
			}
			if (_comparer.Compare(key, "firewallport") == 0)
			{
				value = FirewallPort;
				return true;
			}
			if (_comparer.Compare(key, "firewallserver") == 0)
			{
				value = FirewallServer;
				return true;
			}
			if (_comparer.Compare(key, "firewalltype") == 0)
			{
				value = FirewallType;
				return true;
			}
			if (_comparer.Compare(key, "firewalluser") == 0)
			{
				value = FirewallUser;
				return true;
			}
			if (_comparer.Compare(key, "folderoption") == 0)
			{
				value = FolderOption;
				return true;
			}
			if (_comparer.Compare(key, "includelookupcolumns") == 0)
			{
				value = IncludeLookupColumns;
				return true;
			}
			if (_comparer.Compare(key, "initiateoauth") == 0)
			{
				value = InitiateOAuth;
				return true;
			}
			if (_comparer.Compare(key, "kerberoskdc") == 0)
			{
				value = KerberosKDC;
				return true;
			}
			if (_comparer.Compare(key, "kerberoskeytabfile") == 0)
			{
				value = KerberosKeytabFile;
				return true;
			}
			if (_comparer.Compare(key, "kerberosrealm") == 0)
			{
				value = KerberosRealm;
				return true;
			}
			if (_comparer.Compare(key, "kerberosservicekdc") == 0)
			{
				value = KerberosServiceKDC;
				return true;
			}
			if (_comparer.Compare(key, "kerberosservicerealm") == 0)
			{
				value = KerberosServiceRealm;
				return true;
			}
			if (_comparer.Compare(key, "kerberosspn") == 0)
			{
				value = KerberosSPN;
				return true;
			}
			if (_comparer.Compare(key, "kerberosticketcache") == 0)
			{
				value = KerberosTicketCache;
				return true;
			}
			if (_comparer.Compare(key, "location") == 0)
			{
				value = Location;
				return true;
			}
			if (_comparer.Compare(key, "logfile") == 0)
			{
				value = Logfile;
				return true;
			}
			if (_comparer.Compare(key, "logmodules") == 0)
			{
				value = LogModules;
				return true;
			}
			if (_comparer.Compare(key, "maxlogfilecount") == 0)
			{
				value = MaxLogFileCount;
				return true;
			}
			if (_comparer.Compare(key, "maxlogfilesize") == 0)
			{
				value = MaxLogFileSize;
				return true;
			}
			if (_comparer.Compare(key, "maxrows") == 0)
			{
				value = MaxRows;
				return true;
			}
			if (_comparer.Compare(key, "oauthaccesstoken") == 0)
			{
				value = OAuthAccessToken;
				return true;
			}
			if (_comparer.Compare(key, "oauthclientid") == 0)
			{
				value = OAuthClientId;
				return true;
			}
			if (_comparer.Compare(key, "oauthclientsecret") == 0)
			{
				value = OAuthClientSecret;
				return true;
			}
			if (_comparer.Compare(key, "oauthexpiresin") == 0)
			{
				value = OAuthExpiresIn;
				return true;
			}
			if (_comparer.Compare(key, "oauthgranttype") == 0)
			{
				value = OAuthGrantType;
				return true;
			}
			if (_comparer.Compare(key, "oauthjwtcert") == 0)
			{
				value = OAuthJWTCert;
				return true;
			}
			if (_comparer.Compare(key, "oauthjwtcertpassword") == 0)
			{
				value = OAuthJWTCertPassword;
				return true;
			}
			if (_comparer.Compare(key, "oauthjwtcertsubject") == 0)
			{
				value = OAuthJWTCertSubject;
				return true;
			}
			if (_comparer.Compare(key, "oauthjwtcerttype") == 0)
			{
				value = OAuthJWTCertType;
				return true;
			}
			if (_comparer.Compare(key, "oauthjwtissuer") == 0)
			{
				value = OAuthJWTIssuer;
				return true;
			}
			if (_comparer.Compare(key, "oauthjwtsubject") == 0)
			{
				value = OAuthJWTSubject;
				return true;
			}
			if (_comparer.Compare(key, "oauthrefreshtoken") == 0)
			{
				value = OAuthRefreshToken;
				return true;
			}
			if (_comparer.Compare(key, "oauthsettingslocation") == 0)
			{
				value = OAuthSettingsLocation;
				return true;
			}
			if (_comparer.Compare(key, "oauthtokentimestamp") == 0)
			{
				value = OAuthTokenTimestamp;
				return true;
			}
			if (_comparer.Compare(key, "oauthverifier") == 0)
			{
				value = OAuthVerifier;
				return true;
			}
			if (_comparer.Compare(key, "offline") == 0)
			{
				value = Offline;
				return true;
			}
			if (_comparer.Compare(key, "other") == 0)
			{
				value = Other;
				return true;
			}
			if (_comparer.Compare(key, "pagesize") == 0)
			{
				value = Pagesize;
				return true;
			}
			// Only the exact key "password" reaches this branch. "proxypassword" and
			// "firewallpassword" are separate keys with their own branches, because the comparison
			// is on the whole normalized string.
			if (_comparer.Compare(key, "password") == 0)
			{
				value = Password;
				return true;
			}
			if (_comparer.Compare(key, "poolidletimeout") == 0)
			{
				value = PoolIdleTimeout;
				return true;
			}
			if (_comparer.Compare(key, "poolmaxsize") == 0)
			{
				value = PoolMaxSize;
				return true;
			}
			if (_comparer.Compare(key, "poolminsize") == 0)
			{
				value = PoolMinSize;
				return true;
			}
			if (_comparer.Compare(key, "poolwaittime") == 0)
			{
				value = PoolWaitTime;
				return true;
			}
			if (_comparer.Compare(key, "proxyauthscheme") == 0)
			{
				value = ProxyAuthScheme;
				return true;
			}
			if (_comparer.Compare(key, "proxyautodetect") == 0)
			{
				value = ProxyAutoDetect;
				return true;
			}
			if (_comparer.Compare(key, "proxyexceptions") == 0)
			{
				value = ProxyExceptions;
				return true;
			}
			if (_comparer.Compare(key, "proxypassword") == 0)
			{
				value = ProxyPassword;
				return true;
			}
			if (_comparer.Compare(key, "proxyport") == 0)
			{
				value = ProxyPort;
				return true;
			}
			if (_comparer.Compare(key, "proxyserver") == 0)
			{
				value = ProxyServer;
				return true;
			}
			if (_comparer.Compare(key, "proxyssltype") == 0)
			{
				value = ProxySSLType;
				return true;
			}
			if (_comparer.Compare(key, "proxyuser") == 0)
			{
				value = ProxyUser;
				return true;
			}
			if (_comparer.Compare(key, "pseudocolumns") == 0)
			{
				value = PseudoColumns;
				return true;
			}
			if (_comparer.Compare(key, "readonly") == 0)
			{
				value = Readonly;
				return true;
			}
			if (_comparer.Compare(key, "rtk") == 0)
			{
				value = RTK;
				return true;
			}
			if (_comparer.Compare(key, "schema") == 0)
			{
				value = Schema;
				return true;
			}
			if (_comparer.Compare(key, "scope") == 0)
			{
				value = Scope;
				return true;
			}
			if (_comparer.Compare(key, "sharepointedition") == 0)
			{
				value = SharePointEdition;
				return true;
			}
			if (_comparer.Compare(key, "showhiddencolumns") == 0)
			{
				value = ShowHiddenColumns;
				return true;
			}
			if (_comparer.Compare(key, "showpredefinedcolumns") == 0)
			{
				value = ShowPredefinedColumns;
				return true;
			}
			if (_comparer.Compare(key, "showversionviews") == 0)
			{
				value = ShowVersionViews;
				return true;
			}
			if (_comparer.Compare(key, "sslclientcert") == 0)
			{
				value = SSLClientCert;
				return true;
			}
			if (_comparer.Compare(key, "sslclientcertpassword") == 0)
			{
				value = SSLClientCertPassword;
				return true;
			}
			if (_comparer.Compare(key, "sslclientcertsubject") == 0)
			{
				value = SSLClientCertSubject;
				return true;
			}
			if (_comparer.Compare(key, "sslclientcerttype") == 0)
			{
				value = SSLClientCertType;
				return true;
			}
			if (_comparer.Compare(key, "sslservercert") == 0)
			{
				value = SSLServerCert;
				return true;
			}
			if (_comparer.Compare(key, "ssodomain") == 0)
			{
				value = SSODomain;
				return true;
			}
			if (_comparer.Compare(key, "ssologinurl") == 0)
			{
				value = SSOLoginURL;
				return true;
			}
			if (_comparer.Compare(key, "ssoproperties") == 0)
			{
				value = SSOProperties;
				return true;
			}
			if (_comparer.Compare(key, "stsurl") == 0)
			{
				value = STSURL;
				return true;
			}
			if (_comparer.Compare(key, "supportenhancedsql") == 0)
			{
				value = SupportEnhancedSQL;
				return true;
			}
			if (_comparer.Compare(key, "tables") == 0)
			{
				value = Tables;
				return true;
			}
			if (_comparer.Compare(key, "timeout") == 0)
			{
				value = Timeout;
				return true;
			}
			if (_comparer.Compare(key, "url") == 0)
			{
				value = URL;
				return true;
			}
			if (_comparer.Compare(key, "useconnectionpooling") == 0)
			{
				value = UseConnectionPooling;
				return true;
			}
			if (_comparer.Compare(key, "usedisplaynames") == 0)
			{
				value = UseDisplayNames;
				return true;
			}
			if (_comparer.Compare(key, "usentlmv1") == 0)
			{
				value = UseNTLMV1;
				return true;
			}
			if (_comparer.Compare(key, "user") == 0)
			{
				value = User;
				return true;
			}
			if (_comparer.Compare(key, "usesimplenames") == 0)
			{
				value = UseSimpleNames;
				return true;
			}
			if (_comparer.Compare(key, "verbosity") == 0)
			{
				value = Verbosity;
				return true;
			}
			// This is the last documented keyword. A key that gets past this point matched none of
			// the named properties and can only be resolved by the two dictionary-based checks
			// below, or not at all.
			if (_comparer.Compare(key, "views") == 0)
			{
				value = Views;
				return true;
			}
			// The undocumented list is checked only after every documented keyword, so a name that
			// appears in both places resolves to the property above. The lookup uses the
			// normalized key, so the list and the dictionary must hold names in that same
			// normalized form to match.
			if (ProviderUndocumentedPropertyList.Contains(key))
			{
				// The ContainsKey check comes before the indexer because reading a missing key
				// through a dictionary indexer throws, while here a missing entry should simply
				// yield null.
				if (UndocumentedProperties.ContainsKey(key))
				{
					value = UndocumentedProperties[key];
				}
				else
				{
					// This reassignment keeps null explicit for a listed key that has never been
					// stored, even though value already holds null from the start of the method.
					value = null;
				}
				// True is returned for every listed name, whether or not a value is stored,
				// because the name is one the provider accepts.
				return true;
			}
			// Keys with this prefix are accepted without any list check. Any key that has the
			// prefix after normalization is treated as recognized, and its value comes from the
			// same UndocumentedProperties dictionary as the listed names.
			if (key.StartsWith("_persist_"))
			{
				// A stored entry, if any, is returned through value. Otherwise the caller gets
				// null back through value.
				if (UndocumentedProperties.ContainsKey(key))
				{
					value = UndocumentedProperties[key];
				}
				// As with the listed names, true here only means the key is accepted. Value may
				// still be null when nothing has been stored under it.
				return true;
			}
			// Only keys that pass none of the checks above reach this point. In that case value is
			// still null from the initial assignment.
			return false;
		}
	}
}
