using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Security.Cryptography;

namespace System.Data.CData.Salesforce
{
	/// <summary>
	///   The Salesforce Connection String Builder gives design-time access to the connection string properties for CData's ADO.NET Salesforce Data Provider.
	/// </summary>
	/// <remarks>
	///   <para>
	///   The .NET framework enables applications to work with provider specific connections through the use of ADO.NET.  Connections include ADO.NET's design-time and run-time interfaces through the Visual Studio environment.  Providers can extend the two environments and implement provider specific versions of the ADO.NET interfaces through their own sets of custom classes.
	///
	///   The SalesforceConnectionStringBuilder class is one such custom class.
	///   </para>
	///   <para>
	///   The .NET framework recommends that all design-time editors for the ConnectionString property inherit from DbConnectionStringBuilder and provide a strongly typed wrapper to simplify the creation and maintenance of connections at run time.  The Visual Studio environment provides a UITypeEditor to assist with design-time configuration.  The Salesforce Connection String Builder is utilized by that UITypeEditor, enabling the user to easily set needed properties and test the connection.
	///   </para>
	/// </remarks>
	public partial class SalesforceConnectionStringBuilder : DbConnectionStringBuilder
	{
		public override bool TryGetValue(string key, out object value)
		{
			key = regex.Replace(key, string.Empty).ToLowerInvariant();

			value = null;
			if (_comparer.Compare(key, "allornone") == 0)
			{
				value = AllOrNone;
				return true;
			}
			if (_comparer.Compare(key, "apiversion") == 0)
			{
				value = APIVersion;
				return true;
			}
			if (_comparer.Compare(key, "archivemode") == 0)
			{
				value = ArchiveMode;
				return true;
			}
			if (_comparer.Compare(key, "authscheme") == 0)
			{
				value = AuthScheme;
				return true;
			}
			if (_comparer.Compare(key, "autocache") == 0)
			{
				value = AutoCache;
				return true;
			}
			if (_comparer.Compare(key, "browsableschemas") == 0)
			{
				value = BrowsableSchemas;
				return true;
			}
			if (_comparer.Compare(key, "bulkapiconcurrencymode") == 0)
			{
				value = BulkAPIConcurrencyMode;
				return true;
			}
			if (_comparer.Compare(key, "bulkpagesize") == 0)
			{
				value = BulkPageSize;
				return true;
			}
			if (_comparer.Compare(key, "bulkpollinginterval") == 0)
			{
				value = BulkPollingInterval;
				return true;
			}
			if (_comparer.Compare(key, "bulkquerytimeout") == 0)
			{
				value = BulkQueryTimeout;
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
			if (_comparer.Compare(key, "continueonalterexception") == 0)
			{
				value = ContinueOnAlterException;
				return true;
			}
			if (_comparer.Compare(key, "credentialslocation") == 0)
			{
				value = CredentialsLocation;
				return true;
			}
			if (_comparer.Compare(key, "filterscope") == 0)
			{
				value = FilterScope;
				return true;
			}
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
			if (_comparer.Compare(key, "includemetadatadescription") == 0)
			{
				value = IncludeMetadataDescription;
				return true;
			}
			if (_comparer.Compare(key, "initiateoauth") == 0)
			{
				value = InitiateOAuth;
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
			if (_comparer.Compare(key, "loginurl") == 0)
			{
				value = LoginURL;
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
			if (_comparer.Compare(key, "oauthaccesstokenurl") == 0)
			{
				value = OAuthAccessTokenURL;
				return true;
			}
			if (_comparer.Compare(key, "oauthauthorizationurl") == 0)
			{
				value = OAuthAuthorizationURL;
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
			if (_comparer.Compare(key, "oauthserverurl") == 0)
			{
				value = OAuthServerURL;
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
			if (_comparer.Compare(key, "securitytoken") == 0)
			{
				value = SecurityToken;
				return true;
			}
			if (_comparer.Compare(key, "serversideaggregation") == 0)
			{
				value = ServerSideAggregation;
				return true;
			}
			if (_comparer.Compare(key, "sessiontimeout") == 0)
			{
				value = SessionTimeout;
				return true;
			}
			if (_comparer.Compare(key, "skipformulafields") == 0)
			{
				value = SkipFormulaFields;
				return true;
			}
			if (_comparer.Compare(key, "sslservercert") == 0)
			{
				value = SSLServerCert;
				return true;
			}
			if (_comparer.Compare(key, "ssoexchangeurl") == 0)
			{
				value = SSOExchangeUrl;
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
			if (_comparer.Compare(key, "usebulkapi") == 0)
			{
				value = UseBulkAPI;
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
			if (_comparer.Compare(key, "user") == 0)
			{
				value = User;
				return true;
			}
			if (_comparer.Compare(key, "usesandbox") == 0)
			{
				value = UseSandbox;
				return true;
			}
			if (_comparer.Compare(key, "verbosity") == 0)
			{
				value = Verbosity;
				return true;
			}
			if (_comparer.Compare(key, "views") == 0)
			{
				value = Views;
				return true;
			}
			if (_comparer.Compare(key, "waitforbulkresults") == 0)
			{
				value = WaitForBulkResults;
				return true;
			}
			if (ProviderUndocumentedPropertyList.Contains(key))
			{
				if (UndocumentedProperties.ContainsKey(key))
				{
					value = UndocumentedProperties[key];
				}
				else
				{
					value = null;
				}
				return true;
			}
			if (key.StartsWith("_persist_"))
			{
				if (UndocumentedProperties.ContainsKey(key))
				{
					value = UndocumentedProperties[key];
				}
				return true;
			}
			return false;
		}

		internal Dictionary<string, string> UndocumentedProperties
		{
			get
			{
				if (_undocumentedProperties == null)
				{
					_undocumentedProperties = new Dictionary<string, string>();
				}
				return _undocumentedProperties;
			}
		}
		private List<string> ProviderUndocumentedPropertyList
		{
			get
			{
				if (_providerUndocumentedPropertyList == null)
				{
					_providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
				}
				return _providerUndocumentedPropertyList;
			}
		}
	}
}
