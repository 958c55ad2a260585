/*
 * Extends the SharePoint connection string builder with five settings and with the members that
 * act on the whole keyword set: the string indexer, Clear and Keys. Each setting keeps its value
 * in a backing field, which its getter returns. Its setter also passes the display keyword and
 * value to SetValue, so the base dictionary sees the change. The indexer sends any keyword through
 * TryGetValue or TrySetValue and turns a false result into the exception built by InvalidKeyword.
 * Clear puts the backing fields back to their defaults before emptying the base dictionary, and
 * Keys lists the keywords those fields belong to.
 */
namespace System.Data.CData.SharePoint {
  public partial class SharePointConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder {

    /// <summary>
    /// Determines whether the driver will attempt to connect with NTLMv1 or NTLMv2 (default).
    /// </summary>
    [System.ComponentModel.DisplayName("Use NTLMV1")]
    [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Description("Determines whether the driver will attempt to connect with NTLMv1 or NTLMv2 (default).")]
    [System.ComponentModel
        .Category("")]
    public bool UseNTLMV1 {
      // Reads only the field and never the base dictionary, so this getter and the dictionary
      // agree only while every write updates both.
      get {
        var value = _UseNTLMV1;
        return value;
      }
      set {
        // The field is written first, then SetValue runs under "Use NTLMV1". That keyword text
        // must stay identical to its entry in Keys, or the setter would write a keyword that Keys
        // does not report.
        _UseNTLMV1 = value;
        SetValue("Use NTLMV1", value);
      }
    }

    /// <summary>
    /// The SharePoint user account used to authenticate.
    /// </summary>
    [System.ComponentModel.DisplayName("User")]
    [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("Authentication")]
    [MyBrowsable()]
    [System.ComponentModel.Description("The SharePoint user account used to authenticate.")]
    public string User {
      get {
        // The default is the empty string, as in Clear. No null or blank check happens here, so
        // callers may get either back.
        var value = _User;
        return value;
      }
      set {
        // The value is stored exactly as given, with no trimming or validation, and the same value
        // then goes to SetValue under "User".
        _User = value;
        SetValue("User", value);
      }
    }

    /// <summary>
    /// Boolean determining if simple names should be used for tables and columns.
    /// </summary>
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Category("")]
    [System.ComponentModel.Description("Boolean determining if simple names should be used for tables and columns.")]
    [System.ComponentModel.DisplayName("Use Simple Names")]
    [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
    public bool UseSimpleNames {
      get {
        // Backing field for the property whose keyword is "Use Simple Names". The keyword has
        // spaces that the property name lacks, so lookups by keyword must use the spaced form.
        var value = _UseSimpleNames;
        return value;
      }
      set {
        // Stores the flag, then passes it to SetValue under "Use Simple Names", the same spelling
        // that Keys lists.
        _UseSimpleNames = value;
        SetValue("Use Simple Names", value);
      }
    }

    /// <summary>
    /// The verbosity level that determines the amount of detail included in the log file.
    /// </summary>
    [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
    [System.ComponentModel.Description("The verbosity level that determines the amount of detail included in the log file.")]
    [System.ComponentModel.DisplayName("Verbosity")]
    [System.ComponentModel
        .Category("Logging")]
    [System.ComponentModel.DefaultValue("1")]
    public string Verbosity {
      // Verbosity is held as a string, not a number. "1" or any other text is kept as typed, and
      // no range check happens in this accessor.
      get {
        var value = _Verbosity;
        return value;
      }
      set {
        // The text goes to the field and to SetValue unchanged, so a value that is not a number is
        // accepted at this point.
        _Verbosity = value;
        SetValue("Verbosity", value);
      }
    }

    /// <summary>
    /// Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.
    /// </summary>
    [System.ComponentModel.DisplayName("Views")]
    [System.ComponentModel.RefreshPropertiesAttribute(System.ComponentModel.RefreshProperties.All)]
    [System.ComponentModel.Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel
        .Category("Schema")]
    public string Views {
      get {
        // Returns the whole list as one string, for example "ViewA,ViewB,ViewC". It is never split
        // into separate names here.
        var value = _Views;
        return value;
      }
      set {
        // The comma list is stored as given. An empty string, the Clear default, leaves the field
        // empty rather than null.
        _Views = value;
        SetValue("Views", value);
      }
    }

    /// <summary>
    /// Keyword access for the whole builder. Known keywords go through TryGetValue and TrySetValue,
    /// and any key they reject raises the exception that InvalidKeyword returns instead of
    /// returning null.
    /// </summary>
    public override object this[string key] {
        get {
          object value = null;
          // For example, this["Views"] yields the stored Views value when TryGetValue reports
          // success. For this["Nope"], TryGetValue returns false and the getter throws.
          if (TryGetValue(key, out value))
            return value;
          else
            throw InvalidKeyword(key);
        }
        set {
          // For example, this["Verbosity"] = "3" succeeds only if TrySetValue returns true. A
          // false result throws, so no unknown key is ever silently accepted.
          if (!TrySetValue(key, value))
            throw InvalidKeyword(key);
        }
    }

    /// <summary>
    /// Resets every backing field to its default and empties the base dictionary, so no key of the
    /// old connection text stays behind. The defaults here should match each property's DefaultValue
    /// attribute, for example Verbosity "1" and UseNTLMV1 false; otherwise designers will mark
    /// reset values as changed.
    /// </summary>
    public override void Clear() {
      // Fields are assigned directly instead of through the properties, so no SetValue call runs
      // during the reset. Values such as _AuthScheme "NTLM" and _Schema "SOAP" become what the
      // getters return after Clear.
      _AuthScheme = "NTLM";
      _AutoCache = false;
      _AzureEnvironment = "GLOBAL";
      _AzureTenant = "";
      _BrowsableSchemas = "";
      _CacheConnection = "";
      _CacheLocation = "%APPDATA%\\CData\\SharePoint Data Provider";
      _CacheMetadata = false;
      _CacheProvider = "";
      _CacheTolerance = 600;
      _CalculatedDataType = "Calculated";
      _CallbackURL = "";
      _ConnectionLifeTime = 0;
      _ContinueOnError = true;
      _CreateIDColumns = true;
      _FirewallPassword = "";
      _FirewallPort = 0;
      _FirewallServer = "";
      _FirewallType = "NONE";
      _FirewallUser = "";
      _FolderOption = "RecursiveAll";
      _IncludeLookupColumns = true;
      _InitiateOAuth = "OFF";
      _KerberosKDC = "";
      _KerberosKeytabFile = "";
      _KerberosRealm = "";
      _KerberosServiceKDC = "";
      _KerberosServiceRealm = "";
      _KerberosSPN = "";
      _KerberosTicketCache = "";
      _Location = "%APPDATA%\\CData\\SharePoint Data Provider\\Schema";
      _Logfile = "";
      _LogModules = "";
      _MaxLogFileCount = -1;
      _MaxLogFileSize = "100MB";
      _MaxRows = -1;
      _OAuthAccessToken = "";
      _OAuthClientId = "";
      _OAuthClientSecret = "";
      _OAuthExpiresIn = "";
      _OAuthGrantType = "CODE";
      _OAuthJWTCert = "";
      _OAuthJWTCertPassword = "";
      _OAuthJWTCertSubject = "*";
      _OAuthJWTCertType = "USER";
      _OAuthJWTIssuer = "";
      _OAuthJWTSubject = "";
      _OAuthRefreshToken = "";
      _OAuthSettingsLocation = "%APPDATA%\\CData\\SharePoint Data Provider\\OAuthSettings.txt";
      _OAuthTokenTimestamp = "";
      _OAuthVerifier = "";
      _Offline = false;
      _Other = "";
      _Pagesize = 1000;
      _Password = "";
      _PoolIdleTimeout = 60;
      _PoolMaxSize = 100;
      _PoolMinSize = 1;
      _PoolWaitTime = 60;
      _ProxyAuthScheme = "BASIC";
      _ProxyAutoDetect = true;
      _ProxyExceptions = "";
      _ProxyPassword = "";
      _ProxyPort = 80;
      _ProxyServer = "";
      _ProxySSLType = "AUTO";
      _ProxyUser = "";
      _PseudoColumns = "";
      _Readonly = false;
      _RTK = "";
      _Schema = "SOAP";
      _Scope = "NONE";
      _SharePointEdition = "SharePoint OnPremise";
      _ShowHiddenColumns = false;
      _ShowPredefinedColumns = true;
      _ShowVersionViews = false;
      _SSLClientCert = "";
      _SSLClientCertPassword = "";
      _SSLClientCertSubject = "*";
      _SSLClientCertType = "USER";
      _SSLServerCert = "";
      _SSODomain = "";
      _SSOLoginURL = "";
      _SSOProperties = "";
      _STSURL = "";
      _SupportEnhancedSQL = true;
      _Tables = "";
      _Timeout = 60;
      _URL = "";
      _UseConnectionPooling = false;
      _UseDisplayNames = true;
      _UseNTLMV1 = false;
      _User = "";
      _UseSimpleNames = false;
      _Verbosity = "1";
      _Views = "";
      // Set to null rather than to an empty collection, so anything reading
      // _undocumentedProperties after Clear sees null.
      _undocumentedProperties = null;
      // Runs last, after the fields are reset. It empties the base dictionary, which leaves the
      // connection string empty while the getters report the defaults set above.
      base.Clear();
    }

    public override System.Collections.ICollection Keys {
        get {
          // The list is built only on the first read and cached in _validKeyWords. Clear does not
          // reset that cache, so every later read returns the same instance.
          if (_validKeyWords == null) {
            var kw = new System.Collections.Generic.List<string>();
            // Entries are display keywords with spaces, such as "Auth Scheme", not property names.
            // They must match the text each setter hands to SetValue.
            kw.Add("Auth Scheme");
            kw.Add("Auto Cache");
            kw.Add("Azure Environment");
            kw.Add("Azure Tenant");
            kw.Add("Browsable Schemas");
            kw.Add("Cache Connection");
            kw.Add("Cache Location");
            kw.Add("Cache Metadata");
            kw.Add("Cache Provider");
            kw.Add("Cache Tolerance");
            kw.Add("Calculated Data Type");
            kw.Add("Callback URL");
            kw.Add("Connection Life Time");
            kw.Add("Continue On Error");
            kw.Add("Create ID Columns");
            kw.Add("Firewall Password");
            kw.Add("Firewall Port");
            kw.Add("Firewall Server");
            kw.Add("Firewall Type");
            kw.Add("Firewall User");
            kw.Add("Folder Option");
            kw.Add("Include Lookup Columns");
            kw.Add("Initiate OAuth");
            kw.Add("Kerberos KDC");
            kw.Add("Kerberos Keytab File");
            kw.Add("Kerberos Realm");
            kw.Add("Kerberos Service KDC");
            kw.Add("Kerberos Service Realm");
            kw.Add("Kerberos SPN");
            kw.Add("Kerberos Ticket Cache");
            kw.Add("Location");
            kw.Add("Logfile");
            kw.Add("Log Modules");
            kw.Add("Max Log File Count");
            kw.Add("Max Log File Size");
            kw.Add("Max Rows");
            kw.Add("OAuth Access Token");
            kw.Add("OAuth Client Id");
            kw.Add("OAuth Client Secret");
            kw.Add("OAuth Expires In");
            kw.Add("OAuth Grant Type");
            kw.Add("OAuth JWT Cert");
            kw.Add("OAuth JWT Cert Password");
            kw.Add("OAuth JWT Cert Subject");
            kw.Add("OAuth JWT Cert Type");
            kw.Add("OAuth JWT Issuer");
            kw.Add("OAuth JWT Subject");
            kw.Add("OAuth Refresh Token");
            kw.Add("OAuth Settings Location");
            kw.Add("OAuth Token Timestamp");
            kw.Add("OAuth Verifier");
            kw.Add("Offline");
            kw.Add("Other");
            kw.Add("Pagesize");
            kw.Add("Password");
            kw.Add("Pool Idle Timeout");
            kw.Add("Pool Max Size");
            kw.Add("Pool Min Size");
            kw.Add("Pool Wait Time");
            kw.Add("Proxy Auth Scheme");
            kw.Add("Proxy Auto Detect");
            kw.Add("Proxy Exceptions");
            kw.Add("Proxy Password");
            kw.Add("Proxy Port");
            kw.Add("Proxy Server");
            kw.Add("Proxy SSL Type");
            kw.Add("Proxy User");
            kw.Add("Pseudo Columns");
            kw.Add("Readonly");
            kw.Add("RTK");
            kw.Add("Schema");
            kw.Add("Scope");
            // The keyword is spelled "Share Point Edition" with a space, while its field is
            // _SharePointEdition. Any lookup must use the spaced form.
            kw.Add("Share Point Edition");
            kw.Add("Show Hidden Columns");
            kw.Add("Show Predefined Columns");
            kw.Add("Show Version Views");
            kw.Add("SSL Client Cert");
            kw.Add("SSL Client Cert Password");
            kw.Add("SSL Client Cert Subject");
            kw.Add("SSL Client Cert Type");
            kw.Add("SSL Server Cert");
            kw.Add("SSO Domain");
            kw.Add("SSO Login URL");
            kw.Add("SSO Properties");
            kw.Add("STSURL");
            kw.Add("Support Enhanced SQL");
            kw.Add("Tables");
            kw.Add("Timeout");
            kw.Add("URL");
            kw.Add("Use Connection Pooling");
            kw.Add("Use Display Names");
            // Entries follow the order of the property names, not the keywords. So "Use NTLMV1"
            // comes before "User", and "Use Simple Names" comes after it.
            kw.Add("Use NTLMV1");
            kw.Add("User");
            kw.Add("Use Simple Names");
            kw.Add("Verbosity");
            kw.Add("Views");
            // The list is copied to an array and wrapped read-only, so callers of Keys cannot add
            // or remove keywords from the cached set.
            _validKeyWords = new System.Collections.ObjectModel.ReadOnlyCollection<string>(kw.ToArray());
          }
          // Returns the cached collection, so repeated calls do not build the list again.
          return _validKeyWords;
        }
    }
  }
}
