using System;
using System.Data.Common;

namespace System.Data.CData.Excel {
	public partial class ExcelConnectionStringBuilder : DbConnectionStringBuilder {
		/// <summary>
		/// Matches any run of whitespace, so "Excel File" and "ExcelFile" name one setting.
		/// </summary>
		private static Text.RegularExpressions.Regex regex = new Text.RegularExpressions.Regex("\\s+");

		/// <summary>
		/// Maps one connection-string key to its typed property and reports whether the key was
		/// accepted. A key that is neither a setting nor on the undocumented list gives false and
		/// changes nothing; a value that cannot become the property's type throws.
		/// </summary>
		private bool TrySetValue(string key, object value) {
			// Whitespace is removed and the key lowercased before matching, so "Excel File",
			// "EXCELFILE" and " excel file " all reach ExcelFile; a null key throws
			// ArgumentNullException from Regex.Replace.
			key = regex.Replace(key, string.Empty).ToLowerInvariant();
			// Each branch sets one property and returns at once, so a call changes at most one
			// setting, and a value that fails conversion throws before the property is set.
			if(0 == _comparer.Compare(key, "allowformula")) {
				// Convert.ToBoolean takes a bool as is, "true" or "false" in any case, and a
				// number as nonzero for true; other text, "1" and "yes" included, throws
				// FormatException, and null gives false.
				AllowFormula = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "authkey")) {
				// Convert.ToString turns a null value into an empty string, so the property is set
				// to "" rather than left unchanged.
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
				AutoCache = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "awsaccesskey")) {
				AWSAccessKey = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "awsprincipalarn")) {
				AWSPrincipalArn = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "awsregion")) {
				AWSRegion = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "awsrolearn")) {
				AWSRoleARN = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "awssecretkey")) {
				AWSSecretKey = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "awssessiontoken")) {
				AWSSessionToken = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "azureaccesskey")) {
				AzureAccessKey = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "azureenvironment")) {
				AzureEnvironment = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "azuresharedaccesssignature")) {
				AzureSharedAccessSignature = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "azurestorageaccount")) {
				AzureStorageAccount = Convert.ToString(value);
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
			if(0 == _comparer.Compare(key, "bufferchanges")) {
				BufferChanges = Convert.ToBoolean(value);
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
				// Convert.ToInt32 parses text in the current culture; null gives 0, non-numeric
				// text throws FormatException and values outside the int range throw
				// OverflowException. A double such as 2.5 rounds to even, giving 2.
				CacheTolerance = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "callbackurl")) {
				CallbackURL = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "charset")) {
				Charset = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "clientculture")) {
				ClientCulture = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "connectionlifetime")) {
				ConnectionLifeTime = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "culture")) {
				Culture = Convert.ToString(value);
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
			if(0 == _comparer.Compare(key, "definetables")) {
				DefineTables = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "emptyvaluemode")) {
				EmptyValueMode = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "excelfile")) {
				ExcelFile = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "firewallpassword")) {
				FirewallPassword = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "firewallport")) {
				// Ports are only converted; no range check happens here, so 0 or 70000 is stored
				// as given.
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
			if(0 == _comparer.Compare(key, "hascrosssheetreferences")) {
				HasCrossSheetReferences = Convert.ToBoolean(value);
				return true;
			}
			// Header is kept as text, not converted to a boolean, so any value reaches it
			// unchanged.
			if(0 == _comparer.Compare(key, "header")) {
				Header = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "ignorecalcerror")) {
				IgnoreCalcError = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "includedropboxteamresources")) {
				IncludeDropboxTeamResources = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "initiateoauth")) {
				InitiateOAuth = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "kerberoskeytabfile")) {
				KerberosKeytabFile = Convert.ToString(value);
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
				// Unlike MaxLogFileCount this is a text setting, so a size with a unit suffix
				// passes through without conversion.
				MaxLogFileSize = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "maxrows")) {
				MaxRows = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "mfaserialnumber")) {
				MFASerialNumber = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "mfatoken")) {
				MFAToken = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "nullvaluemode")) {
				NullValueMode = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "nullvalues")) {
				NullValues = Convert.ToString(value);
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
			if(0 == _comparer.Compare(key, "oauthexpiresin")) {
				// Stored as text; no numeric check happens at this point.
				OAuthExpiresIn = Convert.ToString(value);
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
			if(0 == _comparer.Compare(key, "oauthjwtcert")) {
				OAuthJWTCert = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthjwtcertpassword")) {
				OAuthJWTCertPassword = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthjwtcertsubject")) {
				OAuthJWTCertSubject = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthjwtcerttype")) {
				OAuthJWTCertType = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthjwtissuer")) {
				OAuthJWTIssuer = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oauthjwtsubject")) {
				OAuthJWTSubject = Convert.ToString(value);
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
			if(0 == _comparer.Compare(key, "oauthtokentimestamp")) {
				// Stored as text; no date or number check happens at this point.
				OAuthTokenTimestamp = Convert.ToString(value);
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
			if(0 == _comparer.Compare(key, "offline")) {
				Offline = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "oraclenamespace")) {
				OracleNamespace = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "orientation")) {
				Orientation = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "other")) {
				Other = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "password")) {
				Password = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "poolidletimeout")) {
				// Pool sizes and times are only converted; negative values, or a minimum above the
				// maximum, are stored as given.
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
			if(0 == _comparer.Compare(key, "projectid")) {
				ProjectId = Convert.ToString(value);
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
			if(0 == _comparer.Compare(key, "recalculate")) {
				Recalculate = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "region")) {
				Region = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "rowscandepth")) {
				RowScanDepth = Convert.ToInt32(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "rtk")) {
				RTK = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "sharepointedition")) {
				SharePointEdition = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "showemptyrows")) {
				ShowEmptyRows = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "sshauthmode")) {
				SSHAuthMode = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "sshclientcert")) {
				SSHClientCert = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "sshclientcertpassword")) {
				SSHClientCertPassword = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "sshclientcerttype")) {
				SSHClientCertType = Convert.ToString(value);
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
			if(0 == _comparer.Compare(key, "sslmode")) {
				SSLMode = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "sslservercert")) {
				SSLServerCert = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "ssologinurl")) {
				SSOLoginURL = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "ssoproperties")) {
				SSOProperties = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "storagebaseurl")) {
				StorageBaseURL = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "supportenhancedsql")) {
				SupportEnhancedSQL = Convert.ToBoolean(value);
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
			if(0 == _comparer.Compare(key, "typedetectionscheme")) {
				TypeDetectionScheme = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "uri")) {
				URI = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "useconnectionpooling")) {
				UseConnectionPooling = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "usefastinsert")) {
				UseFastInsert = Convert.ToBoolean(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "user")) {
				User = Convert.ToString(value);
				return true;
			}
			if(0 == _comparer.Compare(key, "usevirtualhosting")) {
				UseVirtualHosting = Convert.ToBoolean(value);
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
			// Checked only after every named setting, so a key that is both a setting and on the
			// undocumented list always goes to its property.
			if(ProviderUndocumentedPropertyList.Contains(key)) {
				// Stored under the normalized key, so "My Key" and "mykey" share one entry and a
				// later value overwrites an earlier one.
				UndocumentedProperties[key] = Convert.ToString(value);
				return true;
			}
			// An unknown key changes nothing and raises no exception; false is the only sign of
			// it.
			return false;
		}
	}
}
