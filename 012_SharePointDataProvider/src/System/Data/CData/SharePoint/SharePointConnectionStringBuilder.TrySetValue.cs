/*
 * Parses a single connection-string entry and stores it on the builder. The key is normalized
 * first and then checked against a fixed list of known setting names, each mapped to one typed
 * property. The value is converted to that property's type with System.Convert before the setter
 * runs. A key not in that list is kept only if ProviderUndocumentedPropertyList allows it, in
 * which case its value goes as a string into the UndocumentedProperties dictionary. Any other key
 * returns false, so the caller can decide what to do with it.
 */
using System;
using System.Data.Common;
using System.Linq;

namespace System.Data.CData.SharePoint {
  public partial class SharePointConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder {
    /// <summary>
    /// Returns true when the key was recognized and assigned, false when it matched nothing.
    /// Conversion errors are not caught here and reach the caller as exceptions. In that case the
    /// property setter never runs, so the earlier value stays in place.
    /// </summary>
    private bool TrySetValue(string key, object value) {
      // The normalized key, not the caller's spelling, is what gets compared and what is stored in
      // UndocumentedProperties. For example, "AutoCache" becomes "autocache" and matches the
      // second branch. Regex matches are removed before lowercasing, and ToLowerInvariant keeps
      // the result the same in every culture, so the lowercase literals below match even if
      // _comparer is case-sensitive.
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      // A Compare result of 0 means equal, so each branch is an exact match on the whole
      // normalized key. The named keys are all different, so their order in the chain does not
      // change which one matches.
      if (0 == _comparer.Compare(key, "authscheme")) {
        // Convert.ToString turns a null value into an empty string, not null, so every string
        // property below gets "" when a key is given no value.
        this.AuthScheme = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "autocache")) {
        // Convert.ToBoolean parses "true" or "false" in any letter case, treats any nonzero number
        // as true and null as false. A string such as "yes" or "1" throws FormatException.
        this.AutoCache = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "azureenvironment")) {
        this.AzureEnvironment = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "azuretenant")) {
        this.AzureTenant = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "browsableschemas")) {
        this.BrowsableSchemas = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "cacheconnection")) {
        this.CacheConnection = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "cachelocation")) {
        this.CacheLocation = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "cachemetadata")) {
        this.CacheMetadata = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "cacheprovider")) {
        this.CacheProvider = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "cachetolerance")) {
        // Convert.ToInt32 parses strings such as "600" and returns 0 for null. A string that is
        // not a number throws FormatException, and a number outside the Int32 range throws
        // OverflowException.
        this.CacheTolerance = Convert.ToInt32(value);
        return true;
      } else if (0 == _comparer.Compare(key, "calculateddatatype")) {
        this.CalculatedDataType = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "callbackurl")) {
        this.CallbackURL = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "connectionlifetime")) {
        // A double value is rounded to the nearest even integer, so 2.5 is stored as 2 and 3.5 as
        // 4.
        this.ConnectionLifeTime = Convert.ToInt32(value);
        return true;
      } else if (0 == _comparer.Compare(key, "continueonerror")) {
        this.ContinueOnError = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "createidcolumns")) {
        this.CreateIDColumns = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "firewallpassword")) {
        // Secret values such as this one pass through unchanged apart from the string conversion;
        // nothing in this method checks or masks them.
        this.FirewallPassword = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "firewallport")) {
        // Only the Int32 range is checked here; a value like 70000 is accepted at this point even
        // though it is above 65535.
        this.FirewallPort = Convert.ToInt32(value);
        return true;
      } else if (0 == _comparer.Compare(key, "firewallserver")) {
        this.FirewallServer = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "firewalltype")) {
        this.FirewallType = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "firewalluser")) {
        this.FirewallUser = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "folderoption")) {
        this.FolderOption = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "includelookupcolumns")) {
        this.IncludeLookupColumns = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "initiateoauth")) {
        this.InitiateOAuth = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "kerberoskdc")) {
        this.KerberosKDC = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "kerberoskeytabfile")) {
        this.KerberosKeytabFile = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "kerberosrealm")) {
        this.KerberosRealm = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "kerberosservicekdc")) {
        this.KerberosServiceKDC = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "kerberosservicerealm")) {
        this.KerberosServiceRealm = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "kerberosspn")) {
        this.KerberosSPN = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "kerberosticketcache")) {
        this.KerberosTicketCache = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "location")) {
        this.Location = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "logfile")) {
        // This property is spelled Logfile with a lowercase f, unlike its neighbours; the key it
        // matches is still "logfile".
        this.Logfile = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "logmodules")) {
        this.LogModules = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "maxlogfilecount")) {
        this.MaxLogFileCount = Convert.ToInt32(value);
        return true;
      } else if (0 == _comparer.Compare(key, "maxlogfilesize")) {
        // This value is taken as a string, not converted to a number like MaxLogFileCount, so text
        // such as "10MB" reaches the setter unchanged.
        this.MaxLogFileSize = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "maxrows")) {
        this.MaxRows = Convert.ToInt32(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthaccesstoken")) {
        this.OAuthAccessToken = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthclientid")) {
        this.OAuthClientId = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthclientsecret")) {
        this.OAuthClientSecret = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthexpiresin")) {
        this.OAuthExpiresIn = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthgranttype")) {
        this.OAuthGrantType = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthjwtcert")) {
        this.OAuthJWTCert = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthjwtcertpassword")) {
        this.OAuthJWTCertPassword = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthjwtcertsubject")) {
        this.OAuthJWTCertSubject = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthjwtcerttype")) {
        this.OAuthJWTCertType = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthjwtissuer")) {
        this.OAuthJWTIssuer = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthjwtsubject")) {
        this.OAuthJWTSubject = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthrefreshtoken")) {
        this.OAuthRefreshToken = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthsettingslocation")) {
        this.OAuthSettingsLocation = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthtokentimestamp")) {
        this.OAuthTokenTimestamp = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "oauthverifier")) {
        this.OAuthVerifier = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "offline")) {
        // A boolean key given a non-boolean string, for example "offline=maybe", throws here
        // instead of returning false.
        this.Offline = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "other")) {
        this.Other = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "pagesize")) {
        this.Pagesize = Convert.ToInt32(value);
        return true;
      } else if (0 == _comparer.Compare(key, "password")) {
        this.Password = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "poolidletimeout")) {
        // The four pool settings are set one key at a time with no cross-checks, so PoolMinSize
        // can be set above PoolMaxSize without any complaint here.
        this.PoolIdleTimeout = Convert.ToInt32(value);
        return true;
      } else if (0 == _comparer.Compare(key, "poolmaxsize")) {
        this.PoolMaxSize = Convert.ToInt32(value);
        return true;
      } else if (0 == _comparer.Compare(key, "poolminsize")) {
        this.PoolMinSize = Convert.ToInt32(value);
        return true;
      } else if (0 == _comparer.Compare(key, "poolwaittime")) {
        this.PoolWaitTime = Convert.ToInt32(value);
        return true;
      } else if (0 == _comparer.Compare(key, "proxyauthscheme")) {
        this.ProxyAuthScheme = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "proxyautodetect")) {
        this.ProxyAutoDetect = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "proxyexceptions")) {
        this.ProxyExceptions = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "proxypassword")) {
        this.ProxyPassword = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "proxyport")) {
        this.ProxyPort = Convert.ToInt32(value);
        return true;
      } else if (0 == _comparer.Compare(key, "proxyserver")) {
        this.ProxyServer = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "proxyssltype")) {
        this.ProxySSLType = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "proxyuser")) {
        this.ProxyUser = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "pseudocolumns")) {
        this.PseudoColumns = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "readonly")) {
        this.Readonly = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "rtk")) {
        this.RTK = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "schema")) {
        this.Schema = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "scope")) {
        this.Scope = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "sharepointedition")) {
        this.SharePointEdition = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "showhiddencolumns")) {
        this.ShowHiddenColumns = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "showpredefinedcolumns")) {
        this.ShowPredefinedColumns = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "showversionviews")) {
        this.ShowVersionViews = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "sslclientcert")) {
        this.SSLClientCert = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "sslclientcertpassword")) {
        this.SSLClientCertPassword = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "sslclientcertsubject")) {
        this.SSLClientCertSubject = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "sslclientcerttype")) {
        this.SSLClientCertType = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "sslservercert")) {
        this.SSLServerCert = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "ssodomain")) {
        this.SSODomain = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "ssologinurl")) {
        this.SSOLoginURL = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "ssoproperties")) {
        this.SSOProperties = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "stsurl")) {
        this.STSURL = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "supportenhancedsql")) {
        this.SupportEnhancedSQL = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "tables")) {
        this.Tables = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "timeout")) {
        // An integer property; null becomes 0 and text that is not a number throws before the
        // setter runs.
        this.Timeout = Convert.ToInt32(value);
        return true;
      } else if (0 == _comparer.Compare(key, "url")) {
        this.URL = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "useconnectionpooling")) {
        this.UseConnectionPooling = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "usedisplaynames")) {
        this.UseDisplayNames = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "usentlmv1")) {
        this.UseNTLMV1 = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "user")) {
        this.User = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "usesimplenames")) {
        this.UseSimpleNames = Convert.ToBoolean(value);
        return true;
      } else if (0 == _comparer.Compare(key, "verbosity")) {
        this.Verbosity = Convert.ToString(value);
        return true;
      } else if (0 == _comparer.Compare(key, "views")) {
        this.Views = Convert.ToString(value);
        return true;
      } else if (ProviderUndocumentedPropertyList.Contains(key)) {
        // Setting a key again overwrites its earlier value, so the last value for a duplicated key
        // wins. The check avoids the exception that Add would throw on a duplicate.
        if (UndocumentedProperties.ContainsKey(key)) {
          // Undocumented values are always stored as strings, whatever type the caller passed in.
          // Parsing them, if needed, happens wherever they are later read.
          UndocumentedProperties[key] = Convert.ToString(value);
        } else {
          // The first time a permitted undocumented key appears it is added under its normalized
          // name.
          UndocumentedProperties.Add(key, Convert.ToString(value));
        }
        // Both the add and the overwrite path report success.
        return true;
      }
      // Reached only for keys that are neither named above nor in
      // ProviderUndocumentedPropertyList. Nothing is stored in that case.
      return false;
    }
  }
}
