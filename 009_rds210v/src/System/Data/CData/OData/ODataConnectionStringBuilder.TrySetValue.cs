/*
 * Maps one connection-string keyword and its raw value onto the matching typed property of this
 * builder. TrySetValue first normalizes the key with the shared regex and invariant lowercasing.
 * It then tests the key against a fixed series of lowercase keyword literals through _comparer,
 * and on the first match converts the value with Convert.ToString, Convert.ToBoolean or
 * Convert.ToInt32 to the property's type, assigns it and returns true. A key that matches none of
 * them is looked up in ProviderUndocumentedPropertyList and, if listed, stored as text in
 * UndocumentedProperties. Any other key yields false, leaving the caller to decide what an unknown
 * keyword means.
 */
using System;
using System.Data.Common;

namespace System.Data.CData.OData {
    public partial class ODataConnectionStringBuilder : DbConnectionStringBuilder
    {
    	#region TrySetValue
    	/// <summary>
    	/// Returns true when the key was recognized and its value assigned, and false when the key
    	/// is unknown. A failing conversion is not turned into false: Convert throws instead, for
    	/// example FormatException for "yes" given to a Boolean keyword or OverflowException for
    	/// "3000000000" given to an Int32 keyword. That exception leaves this method without the
    	/// property being assigned.
    	/// </summary>
    	private bool TrySetValue(string key, object value)
		{
			// The parameter is overwritten, so every later test and the undocumented-property
			// lookup and storage see only the normalized form. After the regex removal the text is
			// lowercased with the invariant culture, so the incoming keyword's casing does not
			// matter and no culture-specific casing rule, such as the Turkish dotted I, applies. A
			// null key makes Regex.Replace throw ArgumentNullException before any comparison runs.
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			// Compare returning 0 means the comparer treats the two strings as equal. The branches
			// are tried top to bottom and the first equal one returns, so a keyword near the end
			// such as "views" is compared against every earlier literal first.
			if(0 == _comparer.Compare(key, "authkey")) {
				// String keywords go through Convert.ToString, so a non-string value such as the
				// integer 5 is stored as its text "5" rather than rejected.
				AuthKey = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "authscheme")) {
				AuthScheme = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "authtoken")) {
				AuthToken = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "autocache")) {
				// Convert.ToBoolean accepts a bool, a number (0 is false, any other number true)
				// or the strings "true" and "false" in any case. Text such as "1" or "yes" throws
				// FormatException.
				AutoCache = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "azureadtenant")) {
				AzureADTenant = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "azureresource")) {
				AzureResource = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "azuretenant")) {
				AzureTenant = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "browsableschemas")) {
				BrowsableSchemas = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "cacheconnection")) {
				CacheConnection = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "cachelocation")) {
				CacheLocation = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "cachemetadata")) {
				CacheMetadata = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "cacheprovider")) {
				CacheProvider = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "cachetolerance")) {
				// Convert.ToInt32 accepts integral numbers and numeric strings like "600". A
				// double is rounded to the nearest integer with ties going to even, so 2.5 gives 2
				// and 3.5 gives 4, while the string "2.5" throws FormatException.
				CacheTolerance = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "callbackurl")) {
				CallbackURL = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "connectionlifetime")) {
				ConnectionLifeTime = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "continueonerror")) {
				ContinueOnError = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "cookies")) {
				Cookies = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "customheaders")) {
				CustomHeaders = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "customurlparams")) {
				CustomUrlParams = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "dataformat")) {
				DataFormat = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "enableatomicbatchoperations")) {
				EnableAtomicBatchOperations = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "feedurl")) {
				FeedURL = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "firewallpassword")) {
				FirewallPassword = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "firewallport")) {
				// This method applies no range check to port numbers, so a value like 70000
				// converts cleanly and is passed to the setter unchanged.
				FirewallPort = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "firewallserver")) {
				FirewallServer = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "firewalltype")) {
				FirewallType = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "firewalluser")) {
				FirewallUser = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "includenavigationparentcolumns")) {
				IncludeNavigationParentColumns = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "includereferencecolumn")) {
				IncludeReferenceColumn = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "initiateoauth")) {
				InitiateOAuth = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "kerberoskdc")) {
				KerberosKDC = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "kerberoskeytabfile")) {
				KerberosKeytabFile = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "kerberosrealm")) {
				KerberosRealm = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "kerberosservicekdc")) {
				KerberosServiceKDC = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "kerberosservicerealm")) {
				KerberosServiceRealm = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "kerberosspn")) {
				KerberosSPN = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "kerberosticketcache")) {
				KerberosTicketCache = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "location")) {
				Location = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "logfile")) {
				Logfile = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "logmodules")) {
				LogModules = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "maxlogfilecount")) {
				MaxLogFileCount = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "maxlogfilesize")) {
				// Unlike MaxLogFileCount just above, this keyword is converted to a string, so no
				// numeric parsing or range check happens here and any text reaches the property
				// setter.
				MaxLogFileSize = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "maxrows")) {
				MaxRows = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "navigationpropertiesasviews")) {
				NavigationPropertiesAsViews = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthaccesstoken")) {
				OAuthAccessToken = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthaccesstokensecret")) {
				OAuthAccessTokenSecret = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthaccesstokenurl")) {
				OAuthAccessTokenURL = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthauthorizationurl")) {
				OAuthAuthorizationURL = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthclientid")) {
				OAuthClientId = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthclientsecret")) {
				OAuthClientSecret = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthgranttype")) {
				OAuthGrantType = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthincludecallbackurl")) {
				OAuthIncludeCallbackURL = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthparams")) {
				OAuthParams = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthpasswordgrantmode")) {
				OAuthPasswordGrantMode = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthrefreshtoken")) {
				OAuthRefreshToken = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthrefreshtokenurl")) {
				OAuthRefreshTokenURL = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthrequesttokenurl")) {
				OAuthRequestTokenURL = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthsettingslocation")) {
				OAuthSettingsLocation = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthverifier")) {
				OAuthVerifier = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthversion")) {
				OAuthVersion = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "odataversion")) {
				ODataVersion = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "offline")) {
				Offline = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "other")) {
				Other = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "pagesize")) {
				Pagesize = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "password")) {
				Password = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "poolidletimeout")) {
				PoolIdleTimeout = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "poolmaxsize")) {
				PoolMaxSize = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "poolminsize")) {
				PoolMinSize = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "poolwaittime")) {
				PoolWaitTime = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "proxyauthscheme")) {
				ProxyAuthScheme = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "proxyautodetect")) {
				ProxyAutoDetect = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "proxyexceptions")) {
				ProxyExceptions = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "proxypassword")) {
				ProxyPassword = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "proxyport")) {
				ProxyPort = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "proxyserver")) {
				ProxyServer = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "proxyssltype")) {
				ProxySSLType = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "proxyuser")) {
				ProxyUser = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "pseudocolumns")) {
				PseudoColumns = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "readonly")) {
				Readonly = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "rtk")) {
				RTK = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "servertimezone")) {
				ServerTimeZone = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "sharepointssodomain")) {
				SharePointSSODomain = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "sharepointusesso")) {
				SharePointUseSSO = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "sslclientcert")) {
				SSLClientCert = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "sslclientcertpassword")) {
				SSLClientCertPassword = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "sslclientcertsubject")) {
				SSLClientCertSubject = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "sslclientcerttype")) {
				SSLClientCertType = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "sslservercert")) {
				SSLServerCert = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "storedproceduresasviews")) {
				StoredProceduresAsViews = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "supportenhancedsql")) {
				SupportEnhancedSQL = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "supportsexpand")) {
				SupportsExpand = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "supportsformulas")) {
				SupportsFormulas = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "tables")) {
				Tables = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "timeout")) {
				Timeout = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "url")) {
				URL = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "useclientsidepaging")) {
				UseClientSidePaging = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "useconnectionpooling")) {
				UseConnectionPooling = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "useetags")) {
				UseEtags = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "user")) {
				User = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "usesimplenames")) {
				UseSimpleNames = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "verbosity")) {
				Verbosity = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "views")) {
				Views = Convert.ToString(value);
				return true;
			}
			// Reached only when none of the named keywords matched. The list is searched with the
			// already normalized key, the same lowercase form used by the branches above, so it
			// admits extra keywords that have no dedicated property.
			if(ProviderUndocumentedPropertyList.Contains(key)) {
				// An existing entry is overwritten rather than added a second time. Setting the
				// same listed keyword twice therefore keeps only the last value: "1" followed by
				// "2" leaves "2".
				if(UndocumentedProperties.ContainsKey(key)) 
					UndocumentedProperties[key] = Convert.ToString(value);
				else
					UndocumentedProperties.Add(key, Convert.ToString(value));
				// Listed undocumented keywords report success just like named ones. Their values
				// are kept as strings whatever the value's original type.
				return true;
			}
			// False only signals an unrecognized keyword; no property or undocumented entry has
			// been changed at this point.
			return false;
		}
        #endregion
    }
}
