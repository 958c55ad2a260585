/*
 * Maps one connection-string keyword and its value onto the matching typed property of the
 * Salesforce connection string builder. TrySetValue removes all whitespace from the keyword and
 * lowercases it with invariant culture, then compares it against a fixed set of lowercase names
 * through the shared _comparer. The first match converts the value with Convert.ToBoolean,
 * Convert.ToInt32 or Convert.ToString and assigns it through the property. Keywords that match
 * none of those but appear in ProviderUndocumentedPropertyList are stored as strings in the
 * UndocumentedProperties dictionary. The static whitespace regex is shared by every instance and
 * every call.
 */
using System.Data.Common;
using System.Text.RegularExpressions;

namespace System.Data.CData.Salesforce {
    /// <summary>
    /// A case-insensitive including spaces connection string builder for the Salesforce.
    /// </summary>
    /// <example>
    /// 'SalesforceConnectionStringBuilder' helps complete a well-formed Salesforce connection string using connection properties.
    /// </example>
    public partial class SalesforceConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder
    {
        /// <summary>
        /// Returns true when the keyword was recognised and its value assigned, and false when the
        /// keyword is unknown. A value that cannot be converted does not produce false; the
        /// exception from Convert escapes instead, such as FormatException for "yes" on a boolean
        /// keyword or for "abc" on an integer one. Conversion runs before the property setter, so a
        /// failed conversion leaves that property's previous value in place.
        /// </summary>
        private bool TrySetValue(string key, object value) {
          // Normalising first sends spelling variants to the same branch: "OAuth Client Id",
          // "oauthclientid" and " OAUTHCLIENTID " all become "oauthclientid". The \s+ pattern
          // removes every whitespace run, including tabs and leading or trailing blanks.
          // ToLowerInvariant avoids culture-specific casing such as the Turkish dotted i. A null
          // key fails here with ArgumentNullException from Regex.Replace, before any comparison.
          key = regex.Replace(key, string.Empty).ToLowerInvariant();
          // Every literal below is already lowercase and free of spaces, matching the normalised
          // key. A result of zero counts as a match and the method returns at once, so at most one
          // property is set per call. The branches run in alphabetical order of keyword. That
          // order only affects how many comparisons an unknown key costs, not which property a
          // known key reaches.
          if (_comparer.Compare(key, "allornone") == 0) {
              // Convert.ToBoolean accepts "true" or "false" in any letter case, with surrounding
              // blanks, and treats a numeric value as true when it is non-zero. A string such as
              // "1" or "yes" throws FormatException, and a null value becomes false.
              AllOrNone = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "apiversion") == 0) {
              // Convert.ToString turns any value into text, so a string keyword never fails on
              // type; for example, an integer 55 becomes "55". This method performs no check on
              // the content of the text.
              APIVersion = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "archivemode") == 0) {
              ArchiveMode = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "authscheme") == 0) {
              AuthScheme = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "autocache") == 0) {
              AutoCache = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "browsableschemas") == 0) {
              BrowsableSchemas = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "bulkapiconcurrencymode") == 0) {
              BulkAPIConcurrencyMode = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "bulkpagesize") == 0) {
              // Convert.ToInt32 parses strings with the current culture, so "5000" becomes 5000.
              // "5,000" or "abc" throws FormatException, and "3000000000" throws OverflowException
              // because it exceeds Int32.MaxValue. A boxed double such as 2.5 is rounded to the
              // nearest even integer, giving 2, and a null value becomes 0.
              BulkPageSize = Convert.ToInt32(value);
              return true;
          }
          if (_comparer.Compare(key, "bulkpollinginterval") == 0) {
              BulkPollingInterval = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "bulkquerytimeout") == 0) {
              BulkQueryTimeout = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "cacheconnection") == 0) {
              CacheConnection = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "cachelocation") == 0) {
              CacheLocation = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "cachemetadata") == 0) {
              CacheMetadata = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "cacheprovider") == 0) {
              CacheProvider = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "cachetolerance") == 0) {
              CacheTolerance = Convert.ToInt32(value);
              return true;
          }
          if (_comparer.Compare(key, "callbackurl") == 0) {
              CallbackURL = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "connectionlifetime") == 0) {
              ConnectionLifeTime = Convert.ToInt32(value);
              return true;
          }
          if (_comparer.Compare(key, "continueonalterexception") == 0) {
              ContinueOnAlterException = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "credentialslocation") == 0) {
              CredentialsLocation = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "filterscope") == 0) {
              FilterScope = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "firewallpassword") == 0) {
              FirewallPassword = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "firewallport") == 0) {
              // The same integer rules hold for ports: "8080" sets 8080. No range check happens in
              // this method, so a value such as -1 or 70000 reaches the setter unchanged.
              FirewallPort = Convert.ToInt32(value);
              return true;
          }
          if (_comparer.Compare(key, "firewallserver") == 0) {
              FirewallServer = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "firewalltype") == 0) {
              FirewallType = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "firewalluser") == 0) {
              FirewallUser = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "includemetadatadescription") == 0) {
              IncludeMetadataDescription = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "initiateoauth") == 0) {
              InitiateOAuth = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "location") == 0) {
              Location = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "logfile") == 0) {
              Logfile = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "loginurl") == 0) {
              LoginURL = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "logmodules") == 0) {
              LogModules = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "maxlogfilecount") == 0) {
              MaxLogFileCount = Convert.ToInt32(value);
              return true;
          }
          if (_comparer.Compare(key, "maxlogfilesize") == 0) {
              MaxLogFileSize = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "maxrows") == 0) {
              MaxRows = Convert.ToInt32(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthaccesstoken") == 0) {
              OAuthAccessToken = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthaccesstokenurl") == 0) {
              OAuthAccessTokenURL = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthauthorizationurl") == 0) {
              OAuthAuthorizationURL = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthclientid") == 0) {
              OAuthClientId = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthclientsecret") == 0) {
              OAuthClientSecret = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthexpiresin") == 0) {
              OAuthExpiresIn = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthgranttype") == 0) {
              OAuthGrantType = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthjwtcert") == 0) {
              OAuthJWTCert = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthjwtcertpassword") == 0) {
              OAuthJWTCertPassword = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthjwtcertsubject") == 0) {
              OAuthJWTCertSubject = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthjwtcerttype") == 0) {
              OAuthJWTCertType = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthjwtissuer") == 0) {
              OAuthJWTIssuer = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthjwtsubject") == 0) {
              OAuthJWTSubject = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthrefreshtoken") == 0) {
              OAuthRefreshToken = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthserverurl") == 0) {
              OAuthServerURL = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthsettingslocation") == 0) {
              OAuthSettingsLocation = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthtokentimestamp") == 0) {
              OAuthTokenTimestamp = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "oauthverifier") == 0) {
              OAuthVerifier = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "offline") == 0) {
              Offline = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "other") == 0) {
              Other = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "password") == 0) {
              Password = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "poolidletimeout") == 0) {
              PoolIdleTimeout = Convert.ToInt32(value);
              return true;
          }
          if (_comparer.Compare(key, "poolmaxsize") == 0) {
              PoolMaxSize = Convert.ToInt32(value);
              return true;
          }
          if (_comparer.Compare(key, "poolminsize") == 0) {
              PoolMinSize = Convert.ToInt32(value);
              return true;
          }
          if (_comparer.Compare(key, "poolwaittime") == 0) {
              PoolWaitTime = Convert.ToInt32(value);
              return true;
          }
          if (_comparer.Compare(key, "proxyauthscheme") == 0) {
              ProxyAuthScheme = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "proxyautodetect") == 0) {
              ProxyAutoDetect = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "proxyexceptions") == 0) {
              ProxyExceptions = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "proxypassword") == 0) {
              ProxyPassword = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "proxyport") == 0) {
              ProxyPort = Convert.ToInt32(value);
              return true;
          }
          if (_comparer.Compare(key, "proxyserver") == 0) {
              ProxyServer = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "proxyssltype") == 0) {
              ProxySSLType = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "proxyuser") == 0) {
              ProxyUser = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "pseudocolumns") == 0) {
              PseudoColumns = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "readonly") == 0) {
              Readonly = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "rtk") == 0) {
              RTK = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "securitytoken") == 0) {
              SecurityToken = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "serversideaggregation") == 0) {
              ServerSideAggregation = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "sessiontimeout") == 0) {
              SessionTimeout = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "skipformulafields") == 0) {
              SkipFormulaFields = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "sslservercert") == 0) {
              SSLServerCert = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "ssoexchangeurl") == 0) {
              SSOExchangeUrl = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "ssologinurl") == 0) {
              SSOLoginURL = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "ssoproperties") == 0) {
              SSOProperties = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "supportenhancedsql") == 0) {
              SupportEnhancedSQL = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "tables") == 0) {
              Tables = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "timeout") == 0) {
              // Timeout also goes through Convert.ToInt32, so the string "30.5" is rejected with
              // FormatException rather than rounded, unlike a boxed double.
              Timeout = Convert.ToInt32(value);
              return true;
          }
          if (_comparer.Compare(key, "usebulkapi") == 0) {
              UseBulkAPI = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "useconnectionpooling") == 0) {
              UseConnectionPooling = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "usedisplaynames") == 0) {
              UseDisplayNames = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "user") == 0) {
              User = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "usesandbox") == 0) {
              UseSandbox = Convert.ToBoolean(value);
              return true;
          }
          if (_comparer.Compare(key, "verbosity") == 0) {
              Verbosity = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "views") == 0) {
              Views = Convert.ToString(value);
              return true;
          }
          if (_comparer.Compare(key, "waitforbulkresults") == 0) {
              WaitForBulkResults = Convert.ToBoolean(value);
              return true;
          }
          // Keywords outside the fixed set are still accepted when
          // ProviderUndocumentedPropertyList holds them. The lookup uses the normalised key, so a
          // keyword written "My Setting" is looked up as "mysetting". Unlike the typed branches,
          // the value is kept only as text.
          if (ProviderUndocumentedPropertyList.Contains(key)) {
              // Add is reached only for a key not yet present, so a repeated keyword replaces the
              // earlier value through the indexer instead of being added a second time. Keys are
              // stored in their normalised form.
              if (UndocumentedProperties.ContainsKey(key))
                 UndocumentedProperties[key] = Convert.ToString(value);
              else
                 UndocumentedProperties.Add(key, Convert.ToString(value));
              // An undocumented keyword counts as handled, exactly like a documented one.
              return true;
          }
          // Reached only when the normalised key matches none of the named keywords and is not in
          // ProviderUndocumentedPropertyList; nothing has been assigned on this path.
          return false;
        }

        /// <summary>
        /// A single static instance serves every builder and every call of TrySetValue. The pattern
        /// \s+ matches one or more whitespace characters, and Replace with an empty string deletes
        /// each run, so "Proxy  Server" becomes "ProxyServer" before lowercasing. Regex instances
        /// can be used for matching from several threads at once.
        /// </summary>
        private static readonly Regex regex = new Regex("\\s+");
    }
}
