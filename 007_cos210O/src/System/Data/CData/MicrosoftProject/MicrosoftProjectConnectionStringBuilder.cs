namespace System.Data.CData.MicrosoftProject {
  using System;
  using System.Data.Common;
  using System.Text.RegularExpressions;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Drawing.Design;
  using cos210O;
  
  /// <summary>
  ///  Provides a simple way to create and manage the contents of connection strings used by the MicrosoftProjectConnection object.
  /// </summary>
  [TypeConverterAttribute(typeof(MicrosoftProjectConnectionStringBuilderPropertySorter))]
  [DefaultProperty("URL")]
  public class MicrosoftProjectConnectionStringBuilder : DbConnectionStringBuilder {
    
    /// <summary>
    /// Fields hold the typed values. The base dictionary holds string copies of them only for keys
    /// that were set.
    /// </summary>
    private string _AuthCookie;
    private string _AuthScheme;
    private bool _AutoCache;
    private string _BrowsableSchemas;
    private string _CacheConnection;
    private string _CacheLocation;
    private bool _CacheMetadata;
    private string _CacheProvider;
    private int _CacheTolerance;
    private string _CallbackURL;
    private int _ConnectionLifeTime;
    private string _FirewallPassword;
    private int _FirewallPort;
    private string _FirewallServer;
    private string _FirewallType;
    private string _FirewallUser;
    private string _InitiateOAuth;
    private string _Location;
    private string _Logfile;
    private string _LogModules;
    private int _MaxLogFileCount;
    private string _MaxLogFileSize;
    private int _MaxRows;
    private string _OAuthAccessToken;
    private string _OAuthClientId;
    private string _OAuthClientSecret;
    private string _OAuthExpiresIn;
    private string _OAuthRefreshToken;
    private string _OAuthSettingsLocation;
    private string _OAuthTokenTimestamp;
    private string _OAuthVerifier;
    private bool _Offline;
    private string _Other;
    private int _Pagesize;
    private string _Password;
    private int _PoolIdleTimeout;
    private int _PoolMaxSize;
    private int _PoolMinSize;
    private int _PoolWaitTime;
    private string _ProjectId;
    private string _ProxyAuthScheme;
    private bool _ProxyAutoDetect;
    private string _ProxyExceptions;
    private string _ProxyPassword;
    private int _ProxyPort;
    private string _ProxyServer;
    private string _ProxySSLType;
    private string _ProxyUser;
    private string _PseudoColumns;
    private bool _Readonly;
    private string _RTK;
    private string _Schema;
    private string _Scope;
    private string _SSLServerCert;
    private string _SSODomain;
    private string _SSOLoginURL;
    private string _SSOProperties;
    private string _State;
    private bool _SupportEnhancedSQL;
    private string _Tables;
    private int _Timeout;
    private string _URL;
    private bool _UseConnectionPooling;
    private string _User;
    private bool _UseSimpleNames;
    private string _Verbosity;
    private string _Views;
    /// <summary>
    /// Keyed by normalized name such as "username"; these values never enter the base dictionary.
    /// </summary>
    private Dictionary<string,string> _undocumentedProperties;
    private List<string> _providerUndocumentedPropertyList;
    
    /// <summary>
    ///  Initializes a new instance of the MicrosoftProjectConnectionStringBuilder class.
    /// </summary>
    public MicrosoftProjectConnectionStringBuilder() : this("") {
    }
    
    private ReadOnlyCollection<string> _validKeyWords = null;
    /// <summary>
    /// Ignoring case lets "url", "URL" and "Url" select the same branch in Remove and ContainsKey.
    /// </summary>
    private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;
    
    /// <summary>
    ///  Initializes a new instance of the <see cref='System.Data.CData.MicrosoftProject.MicrosoftProjectConnectionStringBuilder'/>
    ///  class. The provided connection string provides the data for the instance's
    ///  internal connection information.
    /// </summary>
    /// <param name='connString'>The basis for the object's internal connection information. Parsed into name/value pairs. Invalid combinations of keys produce an exception.</param>
    public MicrosoftProjectConnectionStringBuilder(string connString) {
        
        // Clear runs before the connection string is set so every typed field starts at its
        // documented default. Keys the input string leaves out keep those defaults.
        Clear();
        ConnectionString = connString;
    }
    
    /// <summary>
    ///  Gets or sets the connection string associated with the <see cref='System.Data.CData.MicrosoftProject.MicrosoftProjectConnectionStringBuilder'/>.
    /// </summary>
    public string ConnectionString {
      get {
        // The text is rebuilt from the typed values on every read. For example, AutoCache set to
        // true is written as "True" and MaxRows set to 5 as "5".
        StringBuilder builder = new StringBuilder();
        string propertyName;
        object value;
        // The Keys list is iterated, so the output follows its fixed order whatever order the keys
        // were set in. Each name is lowercased, for example "Auth Scheme" becomes "auth scheme".
        foreach(string key in Keys) {
          propertyName = key.ToLowerInvariant();
          // ShouldSerialize checks whether the base dictionary holds the key. Only properties that
          // were set explicitly are written out, so values that are still at their Clear defaults
          // are left out of the string.
          if (ShouldSerialize(propertyName) && TryGetValue(propertyName, out value)) {
            // Values are formatted with the invariant culture, so numbers and booleans give the
            // same text in every locale.
            builder.Append(propertyName, this[propertyName] == null ? null : Convert.ToString(this[propertyName], System.Globalization.CultureInfo.InvariantCulture));
          }
        }
        // Hidden properties are appended after the documented ones, in the order of the provider
        // list. This is why ConnectionString round-trips values that the base dictionary never
        // stores.
        foreach(string key in ProviderUndocumentedPropertyList) {
          propertyName = key.ToLowerInvariant();
          if (UndocumentedProperties.ContainsKey(propertyName)) {
            builder.Append(propertyName, UndocumentedProperties[propertyName]);
          }
        }
        string connectionString = builder.ToString();
        return connectionString;
      }
      set {
        // An empty or null string is passed straight to the base class, which clears the stored
        // pairs. The typed fields are not reset here.
        if (String.IsNullOrEmpty(value)) {
          base.ConnectionString = value;
        }
        else {
          // The text is split with WI and then rebuilt through this
          // class's Append. Setting base.ConnectionString routes each pair through the indexer, so
          // an unknown key throws ArgumentException there.
          WI parser = new WI(value);
          StringBuilder builder = new StringBuilder();
          Wf prop;
          while((prop = parser.Q()) != null) {
            builder.Append(prop.q, prop.v);
          }
          // Each pair the base setter assigns goes through TrySetValue. That keeps the typed
          // fields and the base dictionary in step.
          base.ConnectionString = builder.ToString();
        }
      }
    }
    #region Properties
    /// <summary>
    /// Set by key, a null value passes through Convert.ToString and becomes an empty string. Set
    /// directly to null, the field holds null and the base key is removed.
    /// </summary>
    [DisplayName("Auth Cookie"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Connection"), DescriptionAttribute("The cookie to use for authenticating to the online SharePoint server."), DefaultValueAttribute("")]
    public string AuthCookie {
      get { string value = _AuthCookie; return value; }
      set {
        _AuthCookie = value;
        SetValue("Auth Cookie", value);
      }
    }
    
    /// <summary>
    /// The setter does not check the CandidateValue list, so any string is stored. Clear and Remove
    /// both reset the value to "Auto".
    /// </summary>
    [DisplayName("Auth Scheme"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [TypeConverter(typeof(MicrosoftProjectConnectionStringBuilderConverter))]
    [CandidateValue("Auto,SharePointOnlineCookies,OAuth,ADFS,OKTA,OneLogin")]
    [MyBrowsableAttribute()]
    [Category("Authentication"), DescriptionAttribute("The scheme used for authentication. Accepted entries are Auto,OAuth,OKTA,ADFS, and OneLogin."), DefaultValueAttribute("Auto")]
    public string AuthScheme {
      get { string value = _AuthScheme; return value; }
      set {
        _AuthScheme = value;
        SetValue("Auth Scheme", value);
      }
    }
    
    /// <summary>
    /// Set by key, the text goes through Convert.ToBoolean. "True" or "false" in any case work,
    /// while "1" or "yes" throw FormatException.
    /// </summary>
    [DisplayName("Auto Cache"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Caching"), DescriptionAttribute("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider ."), DefaultValueAttribute(false)]
    public bool AutoCache {
      get { bool value = _AutoCache; return value; }
      set {
        _AutoCache = value;
        SetValue("Auto Cache", value);
      }
    }
    
    /// <summary>
    /// Stored as one string; this class never splits it on commas.
    /// </summary>
    [DisplayName("Browsable Schemas"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Schema"), DescriptionAttribute("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC."), DefaultValueAttribute("")]
    public string BrowsableSchemas {
      get { string value = _BrowsableSchemas; return value; }
      set {
        _BrowsableSchemas = value;
        SetValue("Browsable Schemas", value);
      }
    }
    
    /// <summary>
    /// Nothing in this class ties it to CacheProvider or CacheLocation.
    /// </summary>
    [DisplayName("Cache Connection"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Caching"), DescriptionAttribute("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data."), DefaultValueAttribute("")]
    public string CacheConnection {
      get { string value = _CacheConnection; return value; }
      set {
        _CacheConnection = value;
        SetValue("Cache Connection", value);
      }
    }
    
    /// <summary>
    /// The default keeps %APPDATA% unexpanded, because this class stores and writes the text as it
    /// is. Clear and Remove repeat the same literal.
    /// </summary>
    [DisplayName("Cache Location"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Caching"), DescriptionAttribute("Specifies the path to the cache when caching to a file."), DefaultValueAttribute("%APPDATA%\\CData\\MicrosoftProject Data Provider"), EditorAttribute(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
    public string CacheLocation {
      get { string value = _CacheLocation; return value; }
      set {
        _CacheLocation = value;
        SetValue("Cache Location", value);
      }
    }
    
    /// <summary>
    /// ConnectionString writes this as "True" or "False", because the invariant culture formats
    /// bool that way.
    /// </summary>
    [DisplayName("Cache Metadata"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Caching"), DescriptionAttribute("This property determines whether or not to cache the table metadata to a file store."), DefaultValueAttribute(false)]
    public bool CacheMetadata {
      get { bool value = _CacheMetadata; return value; }
      set {
        _CacheMetadata = value;
        SetValue("Cache Metadata", value);
      }
    }
    
    /// <summary>
    /// Free text, reset to an empty string by Clear and Remove.
    /// </summary>
    [DisplayName("Cache Provider"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Caching"), DescriptionAttribute("The name of the provider to be used to cache data."), DefaultValueAttribute("")]
    public string CacheProvider {
      get { string value = _CacheProvider; return value; }
      set {
        _CacheProvider = value;
        SetValue("Cache Provider", value);
      }
    }
    
    /// <summary>
    /// Set by key, the text goes through Convert.ToInt32. "600" works, "10m" throws
    /// FormatException, "99999999999" throws OverflowException, and null gives 0.
    /// </summary>
    [DisplayName("Cache Tolerance"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Caching"), DescriptionAttribute("The tolerance for stale data in the cache specified in seconds when using AutoCache ."), DefaultValueAttribute(600)]
    public int CacheTolerance {
      get { int value = _CacheTolerance; return value; }
      set {
        _CacheTolerance = value;
        SetValue("Cache Tolerance", value);
      }
    }
    
    /// <summary>
    /// Stored as given; no URL check is made here.
    /// </summary>
    [DisplayName("Callback URL"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("OAuth"), DescriptionAttribute("The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings."), DefaultValueAttribute("")]
    public string CallbackURL {
      get { string value = _CallbackURL; return value; }
      set {
        _CallbackURL = value;
        SetValue("Callback URL", value);
      }
    }
    
    /// <summary>
    /// The default 0 appears in three places (this attribute, Clear and Remove), and all three
    /// change together.
    /// </summary>
    [DisplayName("Connection Life Time"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed."), DefaultValueAttribute(0)]
    public int ConnectionLifeTime {
      get { int value = _ConnectionLifeTime; return value; }
      set {
        _ConnectionLifeTime = value;
        SetValue("Connection Life Time", value);
      }
    }
    
    /// <summary>
    /// PasswordPropertyText only masks the value in a property grid. ConnectionString still writes
    /// it in plain text once it is set.
    /// </summary>
    [DisplayName("Firewall Password"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [Category("Firewall"), DescriptionAttribute("A password used to authenticate to a proxy-based firewall."), DefaultValueAttribute("")]
    public string FirewallPassword {
      get { string value = _FirewallPassword; return value; }
      set {
        _FirewallPassword = value;
        SetValue("Firewall Password", value);
      }
    }
    
    /// <summary>
    /// Any int is stored, including negative values or values above 65535; no range check is made
    /// here.
    /// </summary>
    [DisplayName("Firewall Port"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Firewall"), DescriptionAttribute("The TCP port for a proxy-based firewall."), DefaultValueAttribute(0)]
    public int FirewallPort {
      get { int value = _FirewallPort; return value; }
      set {
        _FirewallPort = value;
        SetValue("Firewall Port", value);
      }
    }
    
    /// <summary>
    /// An empty string that was set explicitly is still written by ConnectionString, because the
    /// base dictionary then holds the key.
    /// </summary>
    [DisplayName("Firewall Server"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Firewall"), DescriptionAttribute("The name or IP address of a proxy-based firewall."), DefaultValueAttribute("")]
    public string FirewallServer {
      get { string value = _FirewallServer; return value; }
      set {
        _FirewallServer = value;
        SetValue("Firewall Server", value);
      }
    }
    
    /// <summary>
    /// The candidate values are upper case, but the setter keeps whatever case it is given.
    /// </summary>
    [DisplayName("Firewall Type"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [TypeConverter(typeof(MicrosoftProjectConnectionStringBuilderConverter))]
    [CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
    [Category("Firewall"), DescriptionAttribute("The protocol used by a proxy-based firewall."), DefaultValueAttribute("NONE")]
    public string FirewallType {
      get { string value = _FirewallType; return value; }
      set {
        _FirewallType = value;
        SetValue("Firewall Type", value);
      }
    }
    
    /// <summary>
    /// Reset to an empty string by Clear and Remove.
    /// </summary>
    [DisplayName("Firewall User"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Firewall"), DescriptionAttribute("The user name to use to authenticate with a proxy-based firewall."), DefaultValueAttribute("")]
    public string FirewallUser {
      get { string value = _FirewallUser; return value; }
      set {
        _FirewallUser = value;
        SetValue("Firewall User", value);
      }
    }
    
    /// <summary>
    /// The three candidates are not enforced, so any string is stored. The default "OFF" is
    /// repeated in Clear and Remove.
    /// </summary>
    [DisplayName("Initiate OAuth"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [TypeConverter(typeof(MicrosoftProjectConnectionStringBuilderConverter))]
    [CandidateValue("OFF,GETANDREFRESH,REFRESH")]
    [Category("OAuth"), DescriptionAttribute("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect."), DefaultValueAttribute("OFF")]
    public string InitiateOAuth {
      get { string value = _InitiateOAuth; return value; }
      set {
        _InitiateOAuth = value;
        SetValue("Initiate OAuth", value);
      }
    }
    
    /// <summary>
    /// As with CacheLocation, the default path is kept with %APPDATA% unexpanded.
    /// </summary>
    [DisplayName("Location"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Schema"), DescriptionAttribute("A path to the directory that contains the schema files defining tables, views, and stored procedures."), DefaultValueAttribute("%APPDATA%\\CData\\MicrosoftProject Data Provider\\Schema")]
    public string Location {
      get { string value = _Location; return value; }
      set {
        _Location = value;
        SetValue("Location", value);
      }
    }
    
    /// <summary>
    /// Spelled as one word, so "Logfile" is both its compact and its spaced name in ContainsKey.
    /// </summary>
    [DisplayName("Logfile"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Logging"), DescriptionAttribute("A filepath which designates the name and location of the log file."), DefaultValueAttribute(""), EditorAttribute(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
    public string Logfile {
      get { string value = _Logfile; return value; }
      set {
        _Logfile = value;
        SetValue("Logfile", value);
      }
    }
    
    /// <summary>
    /// Free text; no list parsing happens here.
    /// </summary>
    [DisplayName("Log Modules"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Logging"), DescriptionAttribute("Core modules to be included in the log file."), DefaultValueAttribute("")]
    public string LogModules {
      get { string value = _LogModules; return value; }
      set {
        _LogModules = value;
        SetValue("Log Modules", value);
      }
    }
    
    /// <summary>
    /// Typed as int, so text set by key must parse as a whole number such as "-1".
    /// </summary>
    [DisplayName("Max Log File Count"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Logging"), DescriptionAttribute("A string specifying the maximum file count of log files."), DefaultValueAttribute(-1)]
    public int MaxLogFileCount {
      get { int value = _MaxLogFileCount; return value; }
      set {
        _MaxLogFileCount = value;
        SetValue("Max Log File Count", value);
      }
    }
    
    /// <summary>
    /// Kept as a string, so a size like "100MB" is stored as given and not converted to bytes here.
    /// </summary>
    [DisplayName("Max Log File Size"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Logging"), DescriptionAttribute("A string specifying the maximum size in bytes for a log file (for example, 10 MB)."), DefaultValueAttribute("100MB")]
    public string MaxLogFileSize {
      get { string value = _MaxLogFileSize; return value; }
      set {
        _MaxLogFileSize = value;
        SetValue("Max Log File Size", value);
      }
    }
    
    /// <summary>
    /// The default -1 is matched in Clear and Remove. Any int is accepted.
    /// </summary>
    [DisplayName("Max Rows"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time."), DefaultValueAttribute(-1)]
    public int MaxRows {
      get { int value = _MaxRows; return value; }
      set {
        _MaxRows = value;
        SetValue("Max Rows", value);
      }
    }
    
    /// <summary>
    /// Once set, ConnectionString writes it like any other string.
    /// </summary>
    [DisplayName("OAuth Access Token"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("OAuth"), DescriptionAttribute("The access token for connecting using OAuth."), DefaultValueAttribute("")]
    public string OAuthAccessToken {
      get { string value = _OAuthAccessToken; return value; }
      set {
        _OAuthAccessToken = value;
        SetValue("OAuth Access Token", value);
      }
    }
    
    /// <summary>
    /// Free text, reset to empty by Clear and Remove.
    /// </summary>
    [DisplayName("OAuth Client Id"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("OAuth"), DescriptionAttribute("The client ID assigned when you register your application with an OAuth authorization server."), DefaultValueAttribute("")]
    public string OAuthClientId {
      get { string value = _OAuthClientId; return value; }
      set {
        _OAuthClientId = value;
        SetValue("OAuth Client Id", value);
      }
    }
    
    /// <summary>
    /// Once set, ConnectionString writes it like any other string.
    /// </summary>
    [DisplayName("OAuth Client Secret"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("OAuth"), DescriptionAttribute("The client secret assigned when you register your application with an OAuth authorization server."), DefaultValueAttribute("")]
    public string OAuthClientSecret {
      get { string value = _OAuthClientSecret; return value; }
      set {
        _OAuthClientSecret = value;
        SetValue("OAuth Client Secret", value);
      }
    }
    
    /// <summary>
    /// Kept as a string, not an int, so no number parsing happens when it is set by key.
    /// </summary>
    [DisplayName("OAuth Expires In"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("OAuth"), DescriptionAttribute("The lifetime in seconds of the OAuth AccessToken."), DefaultValueAttribute("")]
    public string OAuthExpiresIn {
      get { string value = _OAuthExpiresIn; return value; }
      set {
        _OAuthExpiresIn = value;
        SetValue("OAuth Expires In", value);
      }
    }
    
    /// <summary>
    /// Free text, reset to empty by Clear and Remove.
    /// </summary>
    [DisplayName("OAuth Refresh Token"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("OAuth"), DescriptionAttribute("The OAuth refresh token for the corresponding OAuth access token."), DefaultValueAttribute("")]
    public string OAuthRefreshToken {
      get { string value = _OAuthRefreshToken; return value; }
      set {
        _OAuthRefreshToken = value;
        SetValue("OAuth Refresh Token", value);
      }
    }
    
    [DisplayName("OAuth Settings Location"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("OAuth"), DescriptionAttribute("The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://."), DefaultValueAttribute("%APPDATA%\\CData\\MicrosoftProject Data Provider\\OAuthSettings.txt"), EditorAttribute(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
    public string OAuthSettingsLocation {
      get { string value = _OAuthSettingsLocation; return value; }
      set {
        _OAuthSettingsLocation = value;
        SetValue("OAuth Settings Location", value);
      }
    }
    
    /// <summary>
    /// A string, so any text is accepted and no timestamp parsing happens here.
    /// </summary>
    [DisplayName("OAuth Token Timestamp"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("OAuth"), DescriptionAttribute("The Unix epoch timestamp in milliseconds when the current Access Token was created."), DefaultValueAttribute("")]
    public string OAuthTokenTimestamp {
      get { string value = _OAuthTokenTimestamp; return value; }
      set {
        _OAuthTokenTimestamp = value;
        SetValue("OAuth Token Timestamp", value);
      }
    }
    
    /// <summary>
    /// Free text, reset to empty by Clear and Remove.
    /// </summary>
    [DisplayName("OAuth Verifier"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("OAuth"), DescriptionAttribute("The verifier code returned from the OAuth authorization URL."), DefaultValueAttribute("")]
    public string OAuthVerifier {
      get { string value = _OAuthVerifier; return value; }
      set {
        _OAuthVerifier = value;
        SetValue("OAuth Verifier", value);
      }
    }
    
    /// <summary>
    /// Set by key, the value goes through Convert.ToBoolean. Clear and Remove reset it to false.
    /// </summary>
    [DisplayName("Offline"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Caching"), DescriptionAttribute("Use offline mode to get the data from the cache instead of the live source."), DefaultValueAttribute(false)]
    public bool Offline {
      get { bool value = _Offline; return value; }
      set {
        _Offline = value;
        SetValue("Offline", value);
      }
    }
    
    /// <summary>
    /// Stored as one string. This class does not split it into the hidden keys of
    /// GetDefaultUndocumentedPropertyList.
    /// </summary>
    [DisplayName("Other"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("These hidden properties are used only in specific use cases."), DefaultValueAttribute("")]
    public string Other {
      get { string value = _Other; return value; }
      set {
        _Other = value;
        SetValue("Other", value);
      }
    }
    
    /// <summary>
    /// The default 400 is repeated in Clear and Remove. Zero or negative values are stored
    /// unchanged.
    /// </summary>
    [DisplayName("Pagesize"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("The maximum number of results to return per page from Microsoft Project."), DefaultValueAttribute(400)]
    public int Pagesize {
      get { int value = _Pagesize; return value; }
      set {
        _Pagesize = value;
        SetValue("Pagesize", value);
      }
    }
    
    /// <summary>
    /// Masked only in the property grid; ConnectionString writes it once it is set.
    /// </summary>
    [DisplayName("Password"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [MyBrowsableAttribute()]
    [Category("Authentication"), DescriptionAttribute("The password used to authenticate the user."), DefaultValueAttribute("")]
    public string Password {
      get { string value = _Password; return value; }
      set {
        _Password = value;
        SetValue("Password", value);
      }
    }
    
    /// <summary>
    /// The default 60 is repeated in Clear and Remove.
    /// </summary>
    [DisplayName("Pool Idle Timeout"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("The allowed idle time for a connection before it is closed."), DefaultValueAttribute(60)]
    public int PoolIdleTimeout {
      get { int value = _PoolIdleTimeout; return value; }
      set {
        _PoolIdleTimeout = value;
        SetValue("Pool Idle Timeout", value);
      }
    }
    
    /// <summary>
    /// The default is 100. Nothing here keeps it at or above PoolMinSize.
    /// </summary>
    [DisplayName("Pool Max Size"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("The maximum connections in the pool."), DefaultValueAttribute(100)]
    public int PoolMaxSize {
      get { int value = _PoolMaxSize; return value; }
      set {
        _PoolMaxSize = value;
        SetValue("Pool Max Size", value);
      }
    }
    
    /// <summary>
    /// The default is 1. This class never compares it with PoolMaxSize.
    /// </summary>
    [DisplayName("Pool Min Size"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("The minimum number of connections in the pool."), DefaultValueAttribute(1)]
    public int PoolMinSize {
      get { int value = _PoolMinSize; return value; }
      set {
        _PoolMinSize = value;
        SetValue("Pool Min Size", value);
      }
    }
    
    /// <summary>
    /// The default 60 is repeated in Clear and Remove.
    /// </summary>
    [DisplayName("Pool Wait Time"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("The max seconds to wait for an available connection."), DefaultValueAttribute(60)]
    public int PoolWaitTime {
      get { int value = _PoolWaitTime; return value; }
      set {
        _PoolWaitTime = value;
        SetValue("Pool Wait Time", value);
      }
    }
    
    /// <summary>
    /// Free text, empty by default.
    /// </summary>
    [DisplayName("Project Id"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Connection"), DescriptionAttribute("The Id of the default project. This Id will be used by default for all the operations which require the project Id. Can be overridden by providing a query specific ProjectId filter."), DefaultValueAttribute("")]
    public string ProjectId {
      get { string value = _ProjectId; return value; }
      set {
        _ProjectId = value;
        SetValue("Project Id", value);
      }
    }
    
    /// <summary>
    /// The candidates are not enforced. The default "BASIC" is repeated in Clear and Remove.
    /// </summary>
    [DisplayName("Proxy Auth Scheme"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [TypeConverter(typeof(MicrosoftProjectConnectionStringBuilderConverter))]
    [CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
    [Category("Proxy"), DescriptionAttribute("The authentication type to use to authenticate to the ProxyServer proxy."), DefaultValueAttribute("BASIC")]
    public string ProxyAuthScheme {
      get { string value = _ProxyAuthScheme; return value; }
      set {
        _ProxyAuthScheme = value;
        SetValue("Proxy Auth Scheme", value);
      }
    }
    
    /// <summary>
    /// One of the two booleans that default to true, so Clear and Remove reset it to true, not
    /// false.
    /// </summary>
    [DisplayName("Proxy Auto Detect"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Proxy"), DescriptionAttribute("This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings."), DefaultValueAttribute(true)]
    public bool ProxyAutoDetect {
      get { bool value = _ProxyAutoDetect; return value; }
      set {
        _ProxyAutoDetect = value;
        SetValue("Proxy Auto Detect", value);
      }
    }
    
    /// <summary>
    /// Stored as one string; the list inside is not parsed here.
    /// </summary>
    [DisplayName("Proxy Exceptions"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Proxy"), DescriptionAttribute("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer ."), DefaultValueAttribute("")]
    public string ProxyExceptions {
      get { string value = _ProxyExceptions; return value; }
      set {
        _ProxyExceptions = value;
        SetValue("Proxy Exceptions", value);
      }
    }
    
    /// <summary>
    /// Masked only in the property grid, like the other password properties.
    /// </summary>
    [DisplayName("Proxy Password"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [Category("Proxy"), DescriptionAttribute("A password to be used to authenticate to the ProxyServer proxy."), DefaultValueAttribute("")]
    public string ProxyPassword {
      get { string value = _ProxyPassword; return value; }
      set {
        _ProxyPassword = value;
        SetValue("Proxy Password", value);
      }
    }
    
    /// <summary>
    /// The default 80 is repeated in Clear and Remove. No port range check is made.
    /// </summary>
    [DisplayName("Proxy Port"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Proxy"), DescriptionAttribute("The TCP port the ProxyServer proxy is running on."), DefaultValueAttribute(80)]
    public int ProxyPort {
      get { int value = _ProxyPort; return value; }
      set {
        _ProxyPort = value;
        SetValue("Proxy Port", value);
      }
    }
    
    /// <summary>
    /// Free text, reset to empty by Clear and Remove.
    /// </summary>
    [DisplayName("Proxy Server"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Proxy"), DescriptionAttribute("The hostname or IP address of a proxy to route HTTP traffic through."), DefaultValueAttribute("")]
    public string ProxyServer {
      get { string value = _ProxyServer; return value; }
      set {
        _ProxyServer = value;
        SetValue("Proxy Server", value);
      }
    }
    
    /// <summary>
    /// The default is "AUTO". The setter does not check the candidates.
    /// </summary>
    [DisplayName("Proxy SSL Type"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [TypeConverter(typeof(MicrosoftProjectConnectionStringBuilderConverter))]
    [CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
    [Category("Proxy"), DescriptionAttribute("The SSL type to use when connecting to the ProxyServer proxy."), DefaultValueAttribute("AUTO")]
    public string ProxySSLType {
      get { string value = _ProxySSLType; return value; }
      set {
        _ProxySSLType = value;
        SetValue("Proxy SSL Type", value);
      }
    }
    
    /// <summary>
    /// Free text, reset to empty by Clear and Remove.
    /// </summary>
    [DisplayName("Proxy User"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Proxy"), DescriptionAttribute("A user name to be used to authenticate to the ProxyServer proxy."), DefaultValueAttribute("")]
    public string ProxyUser {
      get { string value = _ProxyUser; return value; }
      set {
        _ProxyUser = value;
        SetValue("Proxy User", value);
      }
    }
    
    /// <summary>
    /// Kept as a string, not a bool, so any text is stored.
    /// </summary>
    [DisplayName("Pseudo Columns"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("This property indicates whether or not to include pseudo columns as columns to the table."), DefaultValueAttribute("")]
    public string PseudoColumns {
      get { string value = _PseudoColumns; return value; }
      set {
        _PseudoColumns = value;
        SetValue("Pseudo Columns", value);
      }
    }
    
    /// <summary>
    /// "Readonly" is one word, so ContainsKey compares the same name twice. Set by key, the value
    /// goes through Convert.ToBoolean.
    /// </summary>
    [DisplayName("Readonly"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("You can use this property to enforce read-only access to Microsoft Project from the provider."), DefaultValueAttribute(false)]
    public bool Readonly {
      get { bool value = _Readonly; return value; }
      set {
        _Readonly = value;
        SetValue("Readonly", value);
      }
    }
    
    /// <summary>
    /// Free text. ContainsKey and TryGetValue both accept "RTK" in any case.
    /// </summary>
    [DisplayName("RTK"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("The runtime key used for licensing."), DefaultValueAttribute("")]
    public string RTK {
      get { string value = _RTK; return value; }
      set {
        _RTK = value;
        SetValue("RTK", value);
      }
    }
    
    /// <summary>
    /// The default is "ODataV2". The setter also accepts values outside the two candidates.
    /// </summary>
    [DisplayName("Schema"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [TypeConverter(typeof(MicrosoftProjectConnectionStringBuilderConverter))]
    [CandidateValue("ODataV2,ODataV1")]
    [MyBrowsableAttribute()]
    [Category("Schema"), DescriptionAttribute("The type of schema to use: ODataV1 or ODataV2."), DefaultValueAttribute("ODataV2")]
    public string Schema {
      get { string value = _Schema; return value; }
      set {
        _Schema = value;
        SetValue("Schema", value);
      }
    }
    
    /// <summary>
    /// The default holds several space-separated scopes as one value. Clear and Remove repeat the
    /// same literal.
    /// </summary>
    [DisplayName("Scope"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("OAuth"), DescriptionAttribute("The scopes used for the OAuth flow. Should be separated with a whitespace. Defaults to the following: ProjectAdmin.Manage Projects.Write ProjectResources.Write ProjectReporting.Read. A list of the available scopes and their aliases can be found here: https://docs.microsoft.com/en-us/sharepoint/dev/sp-add-ins/authorization-code-oauth-flow-for-sharepoint-add-ins?redirectedfrom=MSDN#permission-scope-aliases-and-the-oauthauthorizeaspx-page."), DefaultValueAttribute("ProjectAdmin.Manage Projects.Write ProjectResources.Write ProjectReporting.Read")]
    public string Scope {
      get { string value = _Scope; return value; }
      set {
        _Scope = value;
        SetValue("Scope", value);
      }
    }
    
    /// <summary>
    /// Stored as given; no certificate parsing happens here.
    /// </summary>
    [DisplayName("SSL Server Cert"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("SSL"), DescriptionAttribute("The certificate to be accepted from the server when connecting using TLS/SSL."), DefaultValueAttribute("")]
    public string SSLServerCert {
      get { string value = _SSLServerCert; return value; }
      set {
        _SSLServerCert = value;
        SetValue("SSL Server Cert", value);
      }
    }
    
    /// <summary>
    /// Free text, reset to empty by Clear and Remove.
    /// </summary>
    [DisplayName("SSO Domain"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("SSO"), DescriptionAttribute("The domain of the user when using single sign-on (SSO)."), DefaultValueAttribute("")]
    public string SSODomain {
      get { string value = _SSODomain; return value; }
      set {
        _SSODomain = value;
        SetValue("SSO Domain", value);
      }
    }
    
    /// <summary>
    /// Stored as given; no URL check is made here.
    /// </summary>
    [DisplayName("SSO Login URL"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("SSO"), DescriptionAttribute("The identity provider's login URL."), DefaultValueAttribute("")]
    public string SSOLoginURL {
      get { string value = _SSOLoginURL; return value; }
      set {
        _SSOLoginURL = value;
        SetValue("SSO Login URL", value);
      }
    }
    
    /// <summary>
    /// Stored as one string; the semicolon-separated list inside is not parsed here.
    /// </summary>
    [DisplayName("SSO Properties"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("SSO"), DescriptionAttribute("Additional properties required to connect to the identity provider in a semicolon-separated list."), DefaultValueAttribute("")]
    public string SSOProperties {
      get { string value = _SSOProperties; return value; }
      set {
        _SSOProperties = value;
        SetValue("SSO Properties", value);
      }
    }
    
    /// <summary>
    /// PasswordPropertyText masks it in the property grid, yet ConnectionString writes it once it
    /// is set.
    /// </summary>
    [DisplayName("State"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [PasswordPropertyText(true)]
    [Category("OAuth"), DescriptionAttribute("Optional value for representing extra OAuth state information."), DefaultValueAttribute("")]
    public string State {
      get { string value = _State; return value; }
      set {
        _State = value;
        SetValue("State", value);
      }
    }
    
    /// <summary>
    /// Defaults to true. A key value of "false" turns it off through Convert.ToBoolean.
    /// </summary>
    [DisplayName("Support Enhanced SQL"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing."), DefaultValueAttribute(true)]
    public bool SupportEnhancedSQL {
      get { bool value = _SupportEnhancedSQL; return value; }
      set {
        _SupportEnhancedSQL = value;
        SetValue("Support Enhanced SQL", value);
      }
    }
    
    /// <summary>
    /// Stored as one string; the comma list is not split here.
    /// </summary>
    [DisplayName("Tables"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Schema"), DescriptionAttribute("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC."), DefaultValueAttribute("")]
    public string Tables {
      get { string value = _Tables; return value; }
      set {
        _Tables = value;
        SetValue("Tables", value);
      }
    }
    
    /// <summary>
    /// The default is 60. Set by key, the text must parse as an int, for example "120".
    /// </summary>
    [DisplayName("Timeout"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("The value in seconds until the timeout error is thrown, canceling the operation."), DefaultValueAttribute(60)]
    public int Timeout {
      get { int value = _Timeout; return value; }
      set {
        _Timeout = value;
        SetValue("Timeout", value);
      }
    }
    
    /// <summary>
    /// The compact and spaced names are both "URL", and any case matches.
    /// </summary>
    [DisplayName("URL"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [MyBrowsableAttribute()]
    [Category("Authentication"), DescriptionAttribute("URL to the MS Project Web App. For example, https://MyOrganization.sharepoint.com/sites/pwa/."), DefaultValueAttribute("")]
    public string URL {
      get { string value = _URL; return value; }
      set {
        _URL = value;
        SetValue("URL", value);
      }
    }
    
    /// <summary>
    /// The default is false. The pool settings are stored whether or not this flag is set.
    /// </summary>
    [DisplayName("Use Connection Pooling"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("This property enables connection pooling."), DefaultValueAttribute(false)]
    public bool UseConnectionPooling {
      get { bool value = _UseConnectionPooling; return value; }
      set {
        _UseConnectionPooling = value;
        SetValue("Use Connection Pooling", value);
      }
    }
    
    /// <summary>
    /// Spaces are stripped before matching, so "User Name" normalizes to "username" and reaches the
    /// hidden entry, not this property.
    /// </summary>
    [DisplayName("User"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [MyBrowsableAttribute()]
    [Category("Authentication"), DescriptionAttribute("The Microsoft Project user account used to authenticate."), DefaultValueAttribute("")]
    public string User {
      get { string value = _User; return value; }
      set {
        _User = value;
        SetValue("User", value);
      }
    }
    
    /// <summary>
    /// The default false is repeated in Clear and Remove.
    /// </summary>
    [DisplayName("Use Simple Names"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category(""), DescriptionAttribute("Boolean determining if simple names should be used for tables and columns."), DefaultValueAttribute(false)]
    public bool UseSimpleNames {
      get { bool value = _UseSimpleNames; return value; }
      set {
        _UseSimpleNames = value;
        SetValue("Use Simple Names", value);
      }
    }
    
    /// <summary>
    /// A string with default "1", so no number parsing happens when it is set by key.
    /// </summary>
    [DisplayName("Verbosity"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Logging"), DescriptionAttribute(""), DefaultValueAttribute("1")]
    public string Verbosity {
      get { string value = _Verbosity; return value; }
      set {
        _Verbosity = value;
        SetValue("Verbosity", value);
      }
    }
    
    /// <summary>
    /// Stored as one string; the comma list is not split here.
    /// </summary>
    [DisplayName("Views"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Schema"), DescriptionAttribute("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC."), DefaultValueAttribute("")]
    public string Views {
      get { string value = _Views; return value; }
      set {
        _Views = value;
        SetValue("Views", value);
      }
    }
    #endregion
    
    /// <summary>
    /// The indexer translates a failed lookup or assignment into the ArgumentException built by
    /// InvalidKeyword. TryGetValue and TrySetValue themselves only return false.
    /// </summary>
    public override object this[string key] {
      get {
        object value = null;
        if (TryGetValue(key, out value)) {
            return value;
        }
        else {
            throw InvalidKeyword(key);
        }
      }
      set {
        bool value_set = TrySetValue(key, value);
        if (!value_set) {
            throw InvalidKeyword(key);
        }
      }
    }
    
    /// <summary>
    /// These defaults must match each property's DefaultValueAttribute and the resets in Remove. If
    /// they differ, the property grid shows values as changed when they are not.
    /// </summary>
    public override void Clear() {
      _AuthCookie = "";
      _AuthScheme = "Auto";
      _AutoCache = false;
      _BrowsableSchemas = "";
      _CacheConnection = "";
      _CacheLocation = "%APPDATA%\\CData\\MicrosoftProject Data Provider";
      _CacheMetadata = false;
      _CacheProvider = "";
      _CacheTolerance = 600;
      _CallbackURL = "";
      _ConnectionLifeTime = 0;
      _FirewallPassword = "";
      _FirewallPort = 0;
      _FirewallServer = "";
      _FirewallType = "NONE";
      _FirewallUser = "";
      _InitiateOAuth = "OFF";
      _Location = "%APPDATA%\\CData\\MicrosoftProject Data Provider\\Schema";
      _Logfile = "";
      _LogModules = "";
      _MaxLogFileCount = -1;
      _MaxLogFileSize = "100MB";
      _MaxRows = -1;
      _OAuthAccessToken = "";
      _OAuthClientId = "";
      _OAuthClientSecret = "";
      _OAuthExpiresIn = "";
      _OAuthRefreshToken = "";
      _OAuthSettingsLocation = "%APPDATA%\\CData\\MicrosoftProject Data Provider\\OAuthSettings.txt";
      _OAuthTokenTimestamp = "";
      _OAuthVerifier = "";
      _Offline = false;
      _Other = "";
      _Pagesize = 400;
      _Password = "";
      _PoolIdleTimeout = 60;
      _PoolMaxSize = 100;
      _PoolMinSize = 1;
      _PoolWaitTime = 60;
      _ProjectId = "";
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
      _Schema = "ODataV2";
      _Scope = "ProjectAdmin.Manage Projects.Write ProjectResources.Write ProjectReporting.Read";
      _SSLServerCert = "";
      _SSODomain = "";
      _SSOLoginURL = "";
      _SSOProperties = "";
      _State = "";
      _SupportEnhancedSQL = true;
      _Tables = "";
      _Timeout = 60;
      _URL = "";
      _UseConnectionPooling = false;
      _User = "";
      _UseSimpleNames = false;
      _Verbosity = "1";
      _Views = "";
      // Hidden values go with the dictionary, but the provider list itself is kept.
      _undocumentedProperties = null;
      // With the base dictionary empty, ShouldSerialize is false for every key, so
      // ConnectionString then returns an empty string.
      base.Clear();
    }
    
    /// <summary>
    /// The list is built on the first read and then cached. Its entries use the spaced display
    /// names, which is the form ConnectionString writes.
    /// </summary>
    public override ICollection Keys {
      get {
        if (_validKeyWords == null) {
          List<string> list = new List<string>();
// This order fixes the order of ConnectionString's output. Entries run alphabetically by compact
// name, so "Logfile" comes before "Log Modules". A new property needs a line here and in Clear,
// Remove, ContainsKey, TryGetValue and TrySetValue.
list.Add("Auth Cookie");
          list.Add("Auth Scheme");
          list.Add("Auto Cache");
          list.Add("Browsable Schemas");
          list.Add("Cache Connection");
          list.Add("Cache Location");
          list.Add("Cache Metadata");
          list.Add("Cache Provider");
          list.Add("Cache Tolerance");
          list.Add("Callback URL");
          list.Add("Connection Life Time");
          list.Add("Firewall Password");
          list.Add("Firewall Port");
          list.Add("Firewall Server");
          list.Add("Firewall Type");
          list.Add("Firewall User");
          list.Add("Initiate OAuth");
          list.Add("Location");
          list.Add("Logfile");
          list.Add("Log Modules");
          list.Add("Max Log File Count");
          list.Add("Max Log File Size");
          list.Add("Max Rows");
          list.Add("OAuth Access Token");
          list.Add("OAuth Client Id");
          list.Add("OAuth Client Secret");
          list.Add("OAuth Expires In");
          list.Add("OAuth Refresh Token");
          list.Add("OAuth Settings Location");
          list.Add("OAuth Token Timestamp");
          list.Add("OAuth Verifier");
          list.Add("Offline");
          list.Add("Other");
          list.Add("Pagesize");
          list.Add("Password");
          list.Add("Pool Idle Timeout");
          list.Add("Pool Max Size");
          list.Add("Pool Min Size");
          list.Add("Pool Wait Time");
          list.Add("Project Id");
          list.Add("Proxy Auth Scheme");
          list.Add("Proxy Auto Detect");
          list.Add("Proxy Exceptions");
          list.Add("Proxy Password");
          list.Add("Proxy Port");
          list.Add("Proxy Server");
          list.Add("Proxy SSL Type");
          list.Add("Proxy User");
          list.Add("Pseudo Columns");
          list.Add("Readonly");
          list.Add("RTK");
          list.Add("Schema");
          list.Add("Scope");
          list.Add("SSL Server Cert");
          list.Add("SSO Domain");
          list.Add("SSO Login URL");
          list.Add("SSO Properties");
          list.Add("State");
          list.Add("Support Enhanced SQL");
          list.Add("Tables");
          list.Add("Timeout");
          list.Add("URL");
          list.Add("Use Connection Pooling");
          list.Add("User");
          list.Add("Use Simple Names");
          list.Add("Verbosity");
          list.Add("Views");
          // The read-only wrapper over an array copy keeps callers from changing the cached list.
          _validKeyWords = new ReadOnlyCollection<string>(list.ToArray());
        }
        return _validKeyWords;
      }
    }
    
    /// <summary>
    /// A field is reset only when the key matches the spaced display name and the base dictionary
    /// actually held it. A compact form such as "AuthScheme" finds nothing and returns false.
    /// Hidden properties are never removed here.
    /// </summary>
    public override bool Remove(string key) {
      // The && short-circuits, so base.Remove runs only for the matching name. For example,
      // Remove("Pool Max Size") after PoolMaxSize = 5 returns true and restores 100. A key that
      // was never set returns false and leaves the field as it is.
      if (_comparer.Compare(key, "Auth Cookie") == 0 && base.Remove(key)) {
          _AuthCookie = "";
          return true;
      }
      if (_comparer.Compare(key, "Auth Scheme") == 0 && base.Remove(key)) {
          _AuthScheme = "Auto";
          return true;
      }
      if (_comparer.Compare(key, "Auto Cache") == 0 && base.Remove(key)) {
          _AutoCache = false;
          return true;
      }
      if (_comparer.Compare(key, "Browsable Schemas") == 0 && base.Remove(key)) {
          _BrowsableSchemas = "";
          return true;
      }
      if (_comparer.Compare(key, "Cache Connection") == 0 && base.Remove(key)) {
          _CacheConnection = "";
          return true;
      }
      if (_comparer.Compare(key, "Cache Location") == 0 && base.Remove(key)) {
          _CacheLocation = "%APPDATA%\\CData\\MicrosoftProject Data Provider";
          return true;
      }
      if (_comparer.Compare(key, "Cache Metadata") == 0 && base.Remove(key)) {
          _CacheMetadata = false;
          return true;
      }
      if (_comparer.Compare(key, "Cache Provider") == 0 && base.Remove(key)) {
          _CacheProvider = "";
          return true;
      }
      if (_comparer.Compare(key, "Cache Tolerance") == 0 && base.Remove(key)) {
          _CacheTolerance = 600;
          return true;
      }
      if (_comparer.Compare(key, "Callback URL") == 0 && base.Remove(key)) {
          _CallbackURL = "";
          return true;
      }
      if (_comparer.Compare(key, "Connection Life Time") == 0 && base.Remove(key)) {
          _ConnectionLifeTime = 0;
          return true;
      }
      if (_comparer.Compare(key, "Firewall Password") == 0 && base.Remove(key)) {
          _FirewallPassword = "";
          return true;
      }
      if (_comparer.Compare(key, "Firewall Port") == 0 && base.Remove(key)) {
          _FirewallPort = 0;
          return true;
      }
      if (_comparer.Compare(key, "Firewall Server") == 0 && base.Remove(key)) {
          _FirewallServer = "";
          return true;
      }
      if (_comparer.Compare(key, "Firewall Type") == 0 && base.Remove(key)) {
          _FirewallType = "NONE";
          return true;
      }
      if (_comparer.Compare(key, "Firewall User") == 0 && base.Remove(key)) {
          _FirewallUser = "";
          return true;
      }
      if (_comparer.Compare(key, "Initiate OAuth") == 0 && base.Remove(key)) {
          _InitiateOAuth = "OFF";
          return true;
      }
      if (_comparer.Compare(key, "Location") == 0 && base.Remove(key)) {
          _Location = "%APPDATA%\\CData\\MicrosoftProject Data Provider\\Schema";
          return true;
      }
      if (_comparer.Compare(key, "Logfile") == 0 && base.Remove(key)) {
          _Logfile = "";
          return true;
      }
      if (_comparer.Compare(key, "Log Modules") == 0 && base.Remove(key)) {
          _LogModules = "";
          return true;
      }
      if (_comparer.Compare(key, "Max Log File Count") == 0 && base.Remove(key)) {
          _MaxLogFileCount = -1;
          return true;
      }
      if (_comparer.Compare(key, "Max Log File Size") == 0 && base.Remove(key)) {
          _MaxLogFileSize = "100MB";
          return true;
      }
      if (_comparer.Compare(key, "Max Rows") == 0 && base.Remove(key)) {
          _MaxRows = -1;
          return true;
      }
      if (_comparer.Compare(key, "OAuth Access Token") == 0 && base.Remove(key)) {
          _OAuthAccessToken = "";
          return true;
      }
      if (_comparer.Compare(key, "OAuth Client Id") == 0 && base.Remove(key)) {
          _OAuthClientId = "";
          return true;
      }
      if (_comparer.Compare(key, "OAuth Client Secret") == 0 && base.Remove(key)) {
          _OAuthClientSecret = "";
          return true;
      }
      if (_comparer.Compare(key, "OAuth Expires In") == 0 && base.Remove(key)) {
          _OAuthExpiresIn = "";
          return true;
      }
      if (_comparer.Compare(key, "OAuth Refresh Token") == 0 && base.Remove(key)) {
          _OAuthRefreshToken = "";
          return true;
      }
      if (_comparer.Compare(key, "OAuth Settings Location") == 0 && base.Remove(key)) {
          _OAuthSettingsLocation = "%APPDATA%\\CData\\MicrosoftProject Data Provider\\OAuthSettings.txt";
          return true;
      }
      if (_comparer.Compare(key, "OAuth Token Timestamp") == 0 && base.Remove(key)) {
          _OAuthTokenTimestamp = "";
          return true;
      }
      if (_comparer.Compare(key, "OAuth Verifier") == 0 && base.Remove(key)) {
          _OAuthVerifier = "";
          return true;
      }
      if (_comparer.Compare(key, "Offline") == 0 && base.Remove(key)) {
          _Offline = false;
          return true;
      }
      if (_comparer.Compare(key, "Other") == 0 && base.Remove(key)) {
          _Other = "";
          return true;
      }
      if (_comparer.Compare(key, "Pagesize") == 0 && base.Remove(key)) {
          _Pagesize = 400;
          return true;
      }
      if (_comparer.Compare(key, "Password") == 0 && base.Remove(key)) {
          _Password = "";
          return true;
      }
      if (_comparer.Compare(key, "Pool Idle Timeout") == 0 && base.Remove(key)) {
          _PoolIdleTimeout = 60;
          return true;
      }
      if (_comparer.Compare(key, "Pool Max Size") == 0 && base.Remove(key)) {
          _PoolMaxSize = 100;
          return true;
      }
      if (_comparer.Compare(key, "Pool Min Size") == 0 && base.Remove(key)) {
          _PoolMinSize = 1;
          return true;
      }
      if (_comparer.Compare(key, "Pool Wait Time") == 0 && base.Remove(key)) {
          _PoolWaitTime = 60;
          return true;
      }
      if (_comparer.Compare(key, "Project Id") == 0 && base.Remove(key)) {
          _ProjectId = "";
          return true;
      }
      if (_comparer.Compare(key, "Proxy Auth Scheme") == 0 && base.Remove(key)) {
          _ProxyAuthScheme = "BASIC";
          return true;
      }
      if (_comparer.Compare(key, "Proxy Auto Detect") == 0 && base.Remove(key)) {
          _ProxyAutoDetect = true;
          return true;
      }
      if (_comparer.Compare(key, "Proxy Exceptions") == 0 && base.Remove(key)) {
          _ProxyExceptions = "";
          return true;
      }
      if (_comparer.Compare(key, "Proxy Password") == 0 && base.Remove(key)) {
          _ProxyPassword = "";
          return true;
      }
      if (_comparer.Compare(key, "Proxy Port") == 0 && base.Remove(key)) {
          _ProxyPort = 80;
          return true;
      }
      if (_comparer.Compare(key, "Proxy Server") == 0 && base.Remove(key)) {
          _ProxyServer = "";
          return true;
      }
      if (_comparer.Compare(key, "Proxy SSL Type") == 0 && base.Remove(key)) {
          _ProxySSLType = "AUTO";
          return true;
      }
      if (_comparer.Compare(key, "Proxy User") == 0 && base.Remove(key)) {
          _ProxyUser = "";
          return true;
      }
      if (_comparer.Compare(key, "Pseudo Columns") == 0 && base.Remove(key)) {
          _PseudoColumns = "";
          return true;
      }
      if (_comparer.Compare(key, "Readonly") == 0 && base.Remove(key)) {
          _Readonly = false;
          return true;
      }
      if (_comparer.Compare(key, "RTK") == 0 && base.Remove(key)) {
          _RTK = "";
          return true;
      }
      if (_comparer.Compare(key, "Schema") == 0 && base.Remove(key)) {
          _Schema = "ODataV2";
          return true;
      }
      if (_comparer.Compare(key, "Scope") == 0 && base.Remove(key)) {
          _Scope = "ProjectAdmin.Manage Projects.Write ProjectResources.Write ProjectReporting.Read";
          return true;
      }
      if (_comparer.Compare(key, "SSL Server Cert") == 0 && base.Remove(key)) {
          _SSLServerCert = "";
          return true;
      }
      if (_comparer.Compare(key, "SSO Domain") == 0 && base.Remove(key)) {
          _SSODomain = "";
          return true;
      }
      if (_comparer.Compare(key, "SSO Login URL") == 0 && base.Remove(key)) {
          _SSOLoginURL = "";
          return true;
      }
      if (_comparer.Compare(key, "SSO Properties") == 0 && base.Remove(key)) {
          _SSOProperties = "";
          return true;
      }
      if (_comparer.Compare(key, "State") == 0 && base.Remove(key)) {
          _State = "";
          return true;
      }
      if (_comparer.Compare(key, "Support Enhanced SQL") == 0 && base.Remove(key)) {
          _SupportEnhancedSQL = true;
          return true;
      }
      if (_comparer.Compare(key, "Tables") == 0 && base.Remove(key)) {
          _Tables = "";
          return true;
      }
      if (_comparer.Compare(key, "Timeout") == 0 && base.Remove(key)) {
          _Timeout = 60;
          return true;
      }
      if (_comparer.Compare(key, "URL") == 0 && base.Remove(key)) {
          _URL = "";
          return true;
      }
      if (_comparer.Compare(key, "Use Connection Pooling") == 0 && base.Remove(key)) {
          _UseConnectionPooling = false;
          return true;
      }
      if (_comparer.Compare(key, "User") == 0 && base.Remove(key)) {
          _User = "";
          return true;
      }
      if (_comparer.Compare(key, "Use Simple Names") == 0 && base.Remove(key)) {
          _UseSimpleNames = false;
          return true;
      }
      if (_comparer.Compare(key, "Verbosity") == 0 && base.Remove(key)) {
          _Verbosity = "1";
          return true;
      }
      if (_comparer.Compare(key, "Views") == 0 && base.Remove(key)) {
          _Views = "";
          return true;
      }
      // Compact names, hidden keys and unknown names end here without touching the base
      // dictionary.
      return false;
    }
    
    /// <summary>
    /// Both the compact name and the spaced name are recognized for each property. Anything else
    /// falls through to the base dictionary's own keys.
    /// </summary>
    public override bool ContainsKey(string keyword) {
      // Recognized names answer true even when never set, so ContainsKey("AuthScheme") is true on
      // a new builder. ShouldSerialize tells whether a value was set.
      if (_comparer.Compare(keyword, "AuthCookie") == 0 || _comparer.Compare(keyword, "Auth Cookie") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "AuthScheme") == 0 || _comparer.Compare(keyword, "Auth Scheme") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "AutoCache") == 0 || _comparer.Compare(keyword, "Auto Cache") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "BrowsableSchemas") == 0 || _comparer.Compare(keyword, "Browsable Schemas") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "CacheConnection") == 0 || _comparer.Compare(keyword, "Cache Connection") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "CacheLocation") == 0 || _comparer.Compare(keyword, "Cache Location") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "CacheMetadata") == 0 || _comparer.Compare(keyword, "Cache Metadata") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "CacheProvider") == 0 || _comparer.Compare(keyword, "Cache Provider") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "CacheTolerance") == 0 || _comparer.Compare(keyword, "Cache Tolerance") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "CallbackURL") == 0 || _comparer.Compare(keyword, "Callback URL") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "ConnectionLifeTime") == 0 || _comparer.Compare(keyword, "Connection Life Time") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "FirewallPassword") == 0 || _comparer.Compare(keyword, "Firewall Password") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "FirewallPort") == 0 || _comparer.Compare(keyword, "Firewall Port") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "FirewallServer") == 0 || _comparer.Compare(keyword, "Firewall Server") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "FirewallType") == 0 || _comparer.Compare(keyword, "Firewall Type") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "FirewallUser") == 0 || _comparer.Compare(keyword, "Firewall User") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "InitiateOAuth") == 0 || _comparer.Compare(keyword, "Initiate OAuth") == 0) {
          return true;
      }
      // For one-word names the two forms are the same string, for example "Location".
      if (_comparer.Compare(keyword, "Location") == 0 || _comparer.Compare(keyword, "Location") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Logfile") == 0 || _comparer.Compare(keyword, "Logfile") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "LogModules") == 0 || _comparer.Compare(keyword, "Log Modules") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "MaxLogFileCount") == 0 || _comparer.Compare(keyword, "Max Log File Count") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "MaxLogFileSize") == 0 || _comparer.Compare(keyword, "Max Log File Size") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "MaxRows") == 0 || _comparer.Compare(keyword, "Max Rows") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "OAuthAccessToken") == 0 || _comparer.Compare(keyword, "OAuth Access Token") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "OAuthClientId") == 0 || _comparer.Compare(keyword, "OAuth Client Id") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "OAuthClientSecret") == 0 || _comparer.Compare(keyword, "OAuth Client Secret") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "OAuthExpiresIn") == 0 || _comparer.Compare(keyword, "OAuth Expires In") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "OAuthRefreshToken") == 0 || _comparer.Compare(keyword, "OAuth Refresh Token") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "OAuthSettingsLocation") == 0 || _comparer.Compare(keyword, "OAuth Settings Location") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "OAuthTokenTimestamp") == 0 || _comparer.Compare(keyword, "OAuth Token Timestamp") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "OAuthVerifier") == 0 || _comparer.Compare(keyword, "OAuth Verifier") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Offline") == 0 || _comparer.Compare(keyword, "Offline") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Other") == 0 || _comparer.Compare(keyword, "Other") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Pagesize") == 0 || _comparer.Compare(keyword, "Pagesize") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Password") == 0 || _comparer.Compare(keyword, "Password") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "PoolIdleTimeout") == 0 || _comparer.Compare(keyword, "Pool Idle Timeout") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "PoolMaxSize") == 0 || _comparer.Compare(keyword, "Pool Max Size") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "PoolMinSize") == 0 || _comparer.Compare(keyword, "Pool Min Size") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "PoolWaitTime") == 0 || _comparer.Compare(keyword, "Pool Wait Time") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "ProjectId") == 0 || _comparer.Compare(keyword, "Project Id") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "ProxyAuthScheme") == 0 || _comparer.Compare(keyword, "Proxy Auth Scheme") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "ProxyAutoDetect") == 0 || _comparer.Compare(keyword, "Proxy Auto Detect") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "ProxyExceptions") == 0 || _comparer.Compare(keyword, "Proxy Exceptions") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "ProxyPassword") == 0 || _comparer.Compare(keyword, "Proxy Password") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "ProxyPort") == 0 || _comparer.Compare(keyword, "Proxy Port") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "ProxyServer") == 0 || _comparer.Compare(keyword, "Proxy Server") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "ProxySSLType") == 0 || _comparer.Compare(keyword, "Proxy SSL Type") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "ProxyUser") == 0 || _comparer.Compare(keyword, "Proxy User") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "PseudoColumns") == 0 || _comparer.Compare(keyword, "Pseudo Columns") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Readonly") == 0 || _comparer.Compare(keyword, "Readonly") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "RTK") == 0 || _comparer.Compare(keyword, "RTK") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Schema") == 0 || _comparer.Compare(keyword, "Schema") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Scope") == 0 || _comparer.Compare(keyword, "Scope") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "SSLServerCert") == 0 || _comparer.Compare(keyword, "SSL Server Cert") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "SSODomain") == 0 || _comparer.Compare(keyword, "SSO Domain") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "SSOLoginURL") == 0 || _comparer.Compare(keyword, "SSO Login URL") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "SSOProperties") == 0 || _comparer.Compare(keyword, "SSO Properties") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "State") == 0 || _comparer.Compare(keyword, "State") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "SupportEnhancedSQL") == 0 || _comparer.Compare(keyword, "Support Enhanced SQL") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Tables") == 0 || _comparer.Compare(keyword, "Tables") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Timeout") == 0 || _comparer.Compare(keyword, "Timeout") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "URL") == 0 || _comparer.Compare(keyword, "URL") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "UseConnectionPooling") == 0 || _comparer.Compare(keyword, "Use Connection Pooling") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "User") == 0 || _comparer.Compare(keyword, "User") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "UseSimpleNames") == 0 || _comparer.Compare(keyword, "Use Simple Names") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Verbosity") == 0 || _comparer.Compare(keyword, "Verbosity") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Views") == 0 || _comparer.Compare(keyword, "Views") == 0) {
          return true;
      }
      // Hidden provider keys live outside the base dictionary, so they answer false here even
      // though TryGetValue accepts them. A name with doubled spaces, such as "Auth  Scheme", also
      // falls through to this point.
      return base.ContainsKey(keyword);
    }
    
    /// <summary>
    /// The message quotes the key as the caller wrote it, before whitespace is stripped, and it is
    /// formatted with the current culture.
    /// </summary>
    private Exception InvalidKeyword(string keyword) {
      return new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Keyword not supported: '{0}'", keyword));
    }
    
    /// <summary>
    /// Every typed setter writes through here, so the base dictionary holds string copies that
    /// ShouldSerialize and ConnectionString depend on. Convert.ToString uses the current culture.
    /// </summary>
    private void SetValue(string key, object value) {
      // base[...] calls the DbConnectionStringBuilder indexer directly. Going through this class's
      // indexer would loop back into TrySetValue and the property setter. A null value removes the
      // key instead of storing it, and other values are stored as text, so PoolMaxSize 100 becomes
      // "100".
      base[key] = (value == null ? null : Convert.ToString(value));
    }
    
    /// <summary>
    /// Typed properties come back in their own type, for example AutoCache as a boxed bool rather
    /// than its string copy. The typed names are tried first, before the hidden list.
    /// </summary>
    public override bool TryGetValue(string key, out object value) {
      // All whitespace is removed and the key is lowercased, so "Auth Scheme", "AuthScheme" and
      // "auth  scheme" all become "authscheme" and match the same branch.
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      value = null;
      if (_comparer.Compare(key, "authcookie") == 0) {
        value = AuthCookie;
        return true;
      }
      if (_comparer.Compare(key, "authscheme") == 0) {
        value = AuthScheme;
        return true;
      }
      if (_comparer.Compare(key, "autocache") == 0) {
        value = AutoCache;
        return true;
      }
      if (_comparer.Compare(key, "browsableschemas") == 0) {
        value = BrowsableSchemas;
        return true;
      }
      if (_comparer.Compare(key, "cacheconnection") == 0) {
        value = CacheConnection;
        return true;
      }
      if (_comparer.Compare(key, "cachelocation") == 0) {
        value = CacheLocation;
        return true;
      }
      if (_comparer.Compare(key, "cachemetadata") == 0) {
        value = CacheMetadata;
        return true;
      }
      if (_comparer.Compare(key, "cacheprovider") == 0) {
        value = CacheProvider;
        return true;
      }
      if (_comparer.Compare(key, "cachetolerance") == 0) {
        value = CacheTolerance;
        return true;
      }
      if (_comparer.Compare(key, "callbackurl") == 0) {
        value = CallbackURL;
        return true;
      }
      if (_comparer.Compare(key, "connectionlifetime") == 0) {
        value = ConnectionLifeTime;
        return true;
      }
      if (_comparer.Compare(key, "firewallpassword") == 0) {
        value = FirewallPassword;
        return true;
      }
      if (_comparer.Compare(key, "firewallport") == 0) {
        value = FirewallPort;
        return true;
      }
      if (_comparer.Compare(key, "firewallserver") == 0) {
        value = FirewallServer;
        return true;
      }
      if (_comparer.Compare(key, "firewalltype") == 0) {
        value = FirewallType;
        return true;
      }
      if (_comparer.Compare(key, "firewalluser") == 0) {
        value = FirewallUser;
        return true;
      }
      if (_comparer.Compare(key, "initiateoauth") == 0) {
        value = InitiateOAuth;
        return true;
      }
      if (_comparer.Compare(key, "location") == 0) {
        value = Location;
        return true;
      }
      if (_comparer.Compare(key, "logfile") == 0) {
        value = Logfile;
        return true;
      }
      if (_comparer.Compare(key, "logmodules") == 0) {
        value = LogModules;
        return true;
      }
      if (_comparer.Compare(key, "maxlogfilecount") == 0) {
        value = MaxLogFileCount;
        return true;
      }
      if (_comparer.Compare(key, "maxlogfilesize") == 0) {
        value = MaxLogFileSize;
        return true;
      }
      if (_comparer.Compare(key, "maxrows") == 0) {
        value = MaxRows;
        return true;
      }
      if (_comparer.Compare(key, "oauthaccesstoken") == 0) {
        value = OAuthAccessToken;
        return true;
      }
      if (_comparer.Compare(key, "oauthclientid") == 0) {
        value = OAuthClientId;
        return true;
      }
      if (_comparer.Compare(key, "oauthclientsecret") == 0) {
        value = OAuthClientSecret;
        return true;
      }
      if (_comparer.Compare(key, "oauthexpiresin") == 0) {
        value = OAuthExpiresIn;
        return true;
      }
      if (_comparer.Compare(key, "oauthrefreshtoken") == 0) {
        value = OAuthRefreshToken;
        return true;
      }
      if (_comparer.Compare(key, "oauthsettingslocation") == 0) {
        value = OAuthSettingsLocation;
        return true;
      }
      if (_comparer.Compare(key, "oauthtokentimestamp") == 0) {
        value = OAuthTokenTimestamp;
        return true;
      }
      if (_comparer.Compare(key, "oauthverifier") == 0) {
        value = OAuthVerifier;
        return true;
      }
      if (_comparer.Compare(key, "offline") == 0) {
        value = Offline;
        return true;
      }
      if (_comparer.Compare(key, "other") == 0) {
        value = Other;
        return true;
      }
      if (_comparer.Compare(key, "pagesize") == 0) {
        value = Pagesize;
        return true;
      }
      if (_comparer.Compare(key, "password") == 0) {
        value = Password;
        return true;
      }
      if (_comparer.Compare(key, "poolidletimeout") == 0) {
        value = PoolIdleTimeout;
        return true;
      }
      if (_comparer.Compare(key, "poolmaxsize") == 0) {
        value = PoolMaxSize;
        return true;
      }
      if (_comparer.Compare(key, "poolminsize") == 0) {
        value = PoolMinSize;
        return true;
      }
      if (_comparer.Compare(key, "poolwaittime") == 0) {
        value = PoolWaitTime;
        return true;
      }
      if (_comparer.Compare(key, "projectid") == 0) {
        value = ProjectId;
        return true;
      }
      if (_comparer.Compare(key, "proxyauthscheme") == 0) {
        value = ProxyAuthScheme;
        return true;
      }
      if (_comparer.Compare(key, "proxyautodetect") == 0) {
        value = ProxyAutoDetect;
        return true;
      }
      if (_comparer.Compare(key, "proxyexceptions") == 0) {
        value = ProxyExceptions;
        return true;
      }
      if (_comparer.Compare(key, "proxypassword") == 0) {
        value = ProxyPassword;
        return true;
      }
      if (_comparer.Compare(key, "proxyport") == 0) {
        value = ProxyPort;
        return true;
      }
      if (_comparer.Compare(key, "proxyserver") == 0) {
        value = ProxyServer;
        return true;
      }
      if (_comparer.Compare(key, "proxyssltype") == 0) {
        value = ProxySSLType;
        return true;
      }
      if (_comparer.Compare(key, "proxyuser") == 0) {
        value = ProxyUser;
        return true;
      }
      if (_comparer.Compare(key, "pseudocolumns") == 0) {
        value = PseudoColumns;
        return true;
      }
      if (_comparer.Compare(key, "readonly") == 0) {
        value = Readonly;
        return true;
      }
      if (_comparer.Compare(key, "rtk") == 0) {
        value = RTK;
        return true;
      }
      if (_comparer.Compare(key, "schema") == 0) {
        value = Schema;
        return true;
      }
      if (_comparer.Compare(key, "scope") == 0) {
        value = Scope;
        return true;
      }
      if (_comparer.Compare(key, "sslservercert") == 0) {
        value = SSLServerCert;
        return true;
      }
      if (_comparer.Compare(key, "ssodomain") == 0) {
        value = SSODomain;
        return true;
      }
      if (_comparer.Compare(key, "ssologinurl") == 0) {
        value = SSOLoginURL;
        return true;
      }
      if (_comparer.Compare(key, "ssoproperties") == 0) {
        value = SSOProperties;
        return true;
      }
      if (_comparer.Compare(key, "state") == 0) {
        value = State;
        return true;
      }
      if (_comparer.Compare(key, "supportenhancedsql") == 0) {
        value = SupportEnhancedSQL;
        return true;
      }
      if (_comparer.Compare(key, "tables") == 0) {
        value = Tables;
        return true;
      }
      if (_comparer.Compare(key, "timeout") == 0) {
        value = Timeout;
        return true;
      }
      if (_comparer.Compare(key, "url") == 0) {
        value = URL;
        return true;
      }
      if (_comparer.Compare(key, "useconnectionpooling") == 0) {
        value = UseConnectionPooling;
        return true;
      }
      if (_comparer.Compare(key, "user") == 0) {
        value = User;
        return true;
      }
      if (_comparer.Compare(key, "usesimplenames") == 0) {
        value = UseSimpleNames;
        return true;
      }
      if (_comparer.Compare(key, "verbosity") == 0) {
        value = Verbosity;
        return true;
      }
      if (_comparer.Compare(key, "views") == 0) {
        value = Views;
        return true;
      }
      // A listed hidden key that was never set still returns true, with value null.
      if (ProviderUndocumentedPropertyList.Contains(key)) {
        if (UndocumentedProperties.ContainsKey(key)) {
          value = UndocumentedProperties[key];
        }
        else {
          value = null;
        }
        return true;
      }
      // Keys that start with "_persist_" are accepted even though they are not in the provider
      // list. A stored value is returned; otherwise value stays null.
      if (key.StartsWith("_persist_")) {
        if (UndocumentedProperties.ContainsKey(key)) {
          value = UndocumentedProperties[key];
        }
        return true;
      }
      // Unknown names end here with value null.
      return false;
    }
    
    /// <summary>
    /// The dictionary is created lazily. After Clear, the next access starts an empty one.
    /// </summary>
    internal Dictionary<string,string> UndocumentedProperties {
      get {
        if (_undocumentedProperties == null) {
          _undocumentedProperties = new Dictionary<string,string>();
        }
        return _undocumentedProperties;
      }
    }
    
    /// <summary>
    /// The list is loaded once per instance from the static defaults.
    /// </summary>
    private List<string> ProviderUndocumentedPropertyList {
      get {
        if (_providerUndocumentedPropertyList == null) {
          _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
        }
        return _providerUndocumentedPropertyList;
      }
    }
    
    /// <summary>
    /// Entries must be lowercase with no spaces, because keys are normalized that way before they
    /// are checked with Contains. A list entry containing a space or an uppercase letter could
    /// never match.
    /// </summary>
    private static List<string> GetDefaultUndocumentedPropertyList() {
      return new List<string> {
          "allowloadlocalinfile", 
          "allowlocalinfile", 
          "allownormalizebitasbool", 
          "allowreadonlycolumnsinupdate", 
          "booleanasbit", 
          "booleancolumnsize", 
          "cachecommandtimeout", 
          "cacheoptions", 
          "cacheschema", 
          "cachestatusconnection", 
          "cachestatusprovider", 
          "cachetransactionsize", 
          "charset", 
          "checkpromptmode", 
          "class", 
          "clientculture", 
          "connecttimeout", 
          "contentbidiformatstr", 
          "convertdatetimetogmt", 
          "culture", 
          "database", 
          "datestringformat", 
          "datetimestringformat", 
          "dbtable", 
          "defaultcolumnsize", 
          "defaultdecimalprecision", 
          "defaultdecimalscale", 
          "defaulttimestampscale", 
          "disabletelemetry", 
          "driver", 
          "emptydatevalue", 
          "enabledscripttypes", 
          "enableloosecriteriaevaluation", 
          "enablemultipesyncs", 
          "enablepowerbicriteriamodifier", 
          "encalgo", 
          "enciv", 
          "enckey", 
          "enckeylen", 
          "excludeembeddedschemas", 
          "executestoredprocforschema", 
          "fetchsize", 
          "hideconnectionstringinlog", 
          "hideproperties", 
          "ignoretypeerrors", 
          "ignoretypes", 
          "includereferencecolumn", 
          "includesynonyms", 
          "invariantdecimalstring", 
          "jar", 
          "jdbcdriverclassname", 
          "jdbcurl", 
          "logprefix", 
          "maxkeycolumnsize", 
          "maxprecision", 
          "maxthreads", 
          "metadatabidiformatstr", 
          "minimumdatetime", 
          "oauthencryptkey", 
          "odadriverclass", 
          "odajndiname", 
          "odapassword", 
          "odapropertyconfigid", 
          "odaurl", 
          "odauser", 
          "oemkey", 
          "pli", 
          "preferreddateformats", 
          "preloaddatalocation", 
          "prompt", 
          "providerpermissions", 
          "pwd", 
          "query", 
          "querycache", 
          "remarksreporting", 
          "replaceinvaliddateswithnull", 
          "replaceinvalidtypeswithnull", 
          "replicateignoredeletederrors", 
          "replicateinterval", 
          "replicatestartdate", 
          "reportmetadataexceptions", 
          "returncatalog", 
          "returnschema", 
          "returnviewsastables", 
          "schemacacheduration", 
          "selectmethod", 
          "setbigstringtryclob", 
          "sslcert", 
          "supportaccesslinkedmode", 
          "supportnativedatatype", 
          "supportscatalogsintabledefinitions", 
          "supportsschemasintabledefinitions", 
          "throwskeynotfound", 
          "timestringformat", 
          "transactionasbatch", 
          "uid", 
          "usecacheinaccesslinkedmode", 
          "useinternalsecurityapi", 
          "userdefinedviews", 
          "username", 
          "userviewsschemaname", 
          "usesso", 
          "validatedeletekeys", 
          "validatestoredprocedureparameters", 
      };
    }
    
    /// <summary>
    /// Each branch converts the value to the property's type and calls its setter, which also
    /// updates the base dictionary. A failed conversion throws FormatException, OverflowException
    /// or InvalidCastException instead of returning false. A null value becomes "", 0 or false.
    /// </summary>
    private bool TrySetValue(string key, object value) {
      // This uses the same normalization as TryGetValue, so a key set as "Pool Max Size" can be
      // read back as "poolmaxsize".
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      if (_comparer.Compare(key, "authcookie") == 0) {
        AuthCookie = Convert.ToString(value);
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
      if (_comparer.Compare(key, "firewallpassword") == 0) {
        FirewallPassword = Convert.ToString(value);
        return true;
      }
      if (_comparer.Compare(key, "firewallport") == 0) {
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
      if (_comparer.Compare(key, "oauthrefreshtoken") == 0) {
        OAuthRefreshToken = Convert.ToString(value);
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
      if (_comparer.Compare(key, "pagesize") == 0) {
        Pagesize = Convert.ToInt32(value);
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
      if (_comparer.Compare(key, "projectid") == 0) {
        ProjectId = Convert.ToString(value);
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
      if (_comparer.Compare(key, "schema") == 0) {
        Schema = Convert.ToString(value);
        return true;
      }
      if (_comparer.Compare(key, "scope") == 0) {
        Scope = Convert.ToString(value);
        return true;
      }
      if (_comparer.Compare(key, "sslservercert") == 0) {
        SSLServerCert = Convert.ToString(value);
        return true;
      }
      if (_comparer.Compare(key, "ssodomain") == 0) {
        SSODomain = Convert.ToString(value);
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
      if (_comparer.Compare(key, "state") == 0) {
        State = Convert.ToString(value);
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
        Timeout = Convert.ToInt32(value);
        return true;
      }
      if (_comparer.Compare(key, "url") == 0) {
        URL = Convert.ToString(value);
        return true;
      }
      if (_comparer.Compare(key, "useconnectionpooling") == 0) {
        UseConnectionPooling = Convert.ToBoolean(value);
        return true;
      }
      if (_comparer.Compare(key, "user") == 0) {
        User = Convert.ToString(value);
        return true;
      }
      if (_comparer.Compare(key, "usesimplenames") == 0) {
        UseSimpleNames = Convert.ToBoolean(value);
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
      // Only names in the provider list are stored. The value is kept as text, and null becomes an
      // empty string.
      if (ProviderUndocumentedPropertyList.Contains(key)) {
        if (UndocumentedProperties.ContainsKey(key)) {
          UndocumentedProperties[key] = Convert.ToString(value);
        }
        else {
          UndocumentedProperties.Add(key, Convert.ToString(value));
        }
        return true;
      }
      // Returning false makes the indexer throw ArgumentException that quotes the key as the
      // caller wrote it.
      return false;
    }
    
    /// <summary>
    /// The pattern matches runs of whitespace, so the key normalization can remove them.
    /// </summary>
    private static Regex regex = new Regex("\\s+");
  }
}
