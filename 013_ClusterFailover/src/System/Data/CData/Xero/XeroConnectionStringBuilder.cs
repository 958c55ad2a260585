/*
 * Holds the settings for a Xero data provider as typed properties on top of a
 * DbConnectionStringBuilder. Each property keeps its value in a private field, and its setter also
 * writes the spaced display name into the base key store. That store then records which settings
 * were given, while the fields hold the values. The indexer, TryGetValue and TrySetValue drop
 * whitespace and case from a keyword and map it onto one typed property, or onto a side dictionary
 * for a fixed list of extra lowercase keywords. Reading ConnectionString rebuilds text from the
 * settings that were set. Clear and Remove restore the defaults that the DefaultValue attributes
 * declare.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing.Design;
using System.Text.RegularExpressions;
using Cluster.Failover;

namespace System.Data.CData.Xero {

  /// <summary>
  /// The sorter type converter and DefaultProperty only affect how designers present the builder;
  /// nothing in the keyword lookup, storage or serialization code below refers to either attribute.
  /// </summary>
  [TypeConverter(typeof(XeroConnectionStringBuilderPropertySorter))]
  [DefaultProperty("AuthScheme")]
  public class XeroConnectionStringBuilder : DbConnectionStringBuilder {
    /// <summary>
    /// Each backing field holds the live, typed value of one property and starts at the default
    /// assigned in Clear; Remove and Clear put that same default back. Getters read only these
    /// fields, so the base key store is never asked for a value, only for whether a key was set.
    /// </summary>
    private string _AuthScheme;
    /// <summary>
    /// Boolean fields like this one are filled by Convert.ToBoolean in TrySetValue, which accepts
    /// "true" or "FALSE" in any case but throws a FormatException for text such as "1" or "yes".
    /// </summary>
    private bool _AutoCache;
    /// <summary>
    /// Unlike AutoCache, this flag is a string field defaulting to "False", so whatever text
    /// arrives is stored unchanged and TrySetValue does no boolean parsing for it.
    /// </summary>
    private string _AutoExpandDetails;
    private string _BrowsableSchemas;
    private string _CacheConnection;
    private string _CacheLocation;
    private bool _CacheMetadata;
    private string _CacheProvider;
    /// <summary>
    /// Integer fields are filled by Convert.ToInt32 in TrySetValue, so a keyword such as "cache
    /// tolerance=abc" raises a FormatException instead of being stored as text.
    /// </summary>
    private int _CacheTolerance;
    private string _CallbackURL;
    private int _ConnectionLifeTime;
    private string _FirewallPassword;
    private int _FirewallPort;
    private string _FirewallServer;
    private string _FirewallType;
    private string _FirewallUser;
    private string _IncludeArchived;
    private string _InitiateOAuth;
    private string _Location;
    private string _Logfile;
    private string _LogModules;
    private int _MaxLogFileCount;
    private string _MaxLogFileSize;
    private int _MaxRows;
    private string _OAuthAccessToken;
    private string _OAuthAccessTokenSecret;
    private string _OAuthClientId;
    private string _OAuthClientSecret;
    private string _OAuthExpiresIn;
    private string _OAuthRefreshToken;
    private string _OAuthSettingsLocation;
    private string _OAuthTokenTimestamp;
    private string _OAuthVerifier;
    private bool _Offline;
    private string _Other;
    private int _PoolIdleTimeout;
    private int _PoolMaxSize;
    private int _PoolMinSize;
    private int _PoolWaitTime;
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
    private bool _RetryDailyLimit;
    private string _RetryWaitTime;
    private string _RTK;
    private string _Schema;
    private string _Scope;
    private string _SSLServerCert;
    private bool _SupportEnhancedSQL;
    private string _Tables;
    private string _Tenant;
    private int _Timeout;
    private bool _UseConnectionPooling;
    private string _Verbosity;
    private string _Views;
    
    /// <summary>
    /// Values of the extra keywords, keyed by their lowercase compact names. The dictionary is
    /// created on first use through UndocumentedProperties and set back to null by Clear, so after
    /// Clear every extra keyword reads back as null until it is set again.
    /// </summary>
    private Dictionary<string, string> _undocumentedProperties;
    /// <summary>
    /// Extra keywords accepted beyond the documented properties, filled lazily from
    /// GetDefaultUndocumentedPropertyList; no code in this class modifies the list after creation,
    /// and Clear leaves it in place.
    /// </summary>
    private List<string> _providerUndocumentedPropertyList;

    /// <summary>
    /// Chains to the string constructor with empty text, so a new builder holds every Clear default
    /// and has nothing recorded in the base store.
    /// </summary>
    public XeroConnectionStringBuilder(): this("") {
    }

    /// <summary>
    /// Cache of the documented display names returned by Keys; built on the first read and then
    /// reused for the life of the instance.
    /// </summary>
    private ReadOnlyCollection<string> _validKeyWords = null;
    /// <summary>
    /// Every keyword comparison in this class uses this ordinal, case-insensitive comparer, so
    /// "AUTH SCHEME" and "auth scheme" match alike and culture rules never change the outcome.
    /// </summary>
    private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

    /// <summary>
    /// Clear runs first so every field holds its default before the text is applied; the
    /// ConnectionString setter then changes only the keywords the text names.
    /// </summary>
    public XeroConnectionStringBuilder(string connString) {
      Clear();
      ConnectionString = connString;
    }

    /// <summary>
    /// Because this property is declared without override, code holding the builder as a
    /// DbConnectionStringBuilder reads the base class's ConnectionString, not the text rebuilt
    /// here. The getter builds text from the typed properties. The setter normalizes the text and
    /// hands it to the base setter, which applies each pair through this class's indexer and so
    /// ends in TrySetValue.
    /// </summary>
    public string ConnectionString {
      get {
        // Keys yields only the documented display names in their fixed order, so the output lists
        // documented settings first in that order, then extra keywords in list order.
        CDataStringBuilder builder = new CDataStringBuilder();
        foreach (string key in Keys) {
          // The display name is lowercased but keeps its spaces, so "Proxy Port" becomes "proxy
          // port". That spaced form is the key written to the output, while TryGetValue strips the
          // spaces again for the lookup.
          string lowerKey = key.ToLowerInvariant();
          object value;
          // ShouldSerialize checks whether the base store holds this key, and within this class
          // only SetValue writes there. A property left at its default since the last Clear is
          // therefore omitted, even though TryGetValue would return its value. Example: after
          // setting only Timeout to 30, this loop emits just the "timeout" pair. The field value
          // is formatted with the invariant culture, so booleans appear as "True" or "False".
          if (ShouldSerialize(lowerKey) && TryGetValue(lowerKey, out value))
            builder.Add(lowerKey, this[lowerKey] == null ? null : Convert.ToString(this[lowerKey], System.Globalization.CultureInfo.InvariantCulture));
        }
        // An extra keyword is emitted only when it is on the list and present in the side
        // dictionary. Listed names that were never set add nothing, and a dictionary entry whose
        // name is not on the list, a "_persist_" one included, is never written out.
        foreach (string key in ProviderUndocumentedPropertyList) {
          string lowerKey = key.ToLowerInvariant();
          if (UndocumentedProperties.ContainsKey(lowerKey))
            builder.Add(lowerKey, UndocumentedProperties[lowerKey]);
        }
        // The result comes only from the builder filled above; the text held by the base class is
        // not consulted.
        string built = builder.BuildString();
        return built;
      }
      set {
        // Null or empty text skips parsing and goes straight to the base setter, which clears
        // every setting and, through the virtual call, runs this class's Clear.
        if (String.IsNullOrEmpty(value)) {
          base.ConnectionString = value;
          return;
        }

        // Each pair the parser yields is copied into a fresh CDataStringBuilder in input order, so
        // the base class receives the rebuilt text rather than the raw input.
        ConnectionStringParser original = new ConnectionStringParser(value);
        CDataStringBuilder updated = new CDataStringBuilder();

        ConnectionStringPair current;
        // RemoveNext returns one pair at a time and null when none remain, which ends the loop.
        // Every yielded pair, repeats included, is passed to Add, and how a repeated key is merged
        // is left to the string builder.
        while ((current = original.RemoveNext()) != null) {
          updated.Add(current.Key, current.Value);
        }

        // The base setter applies each pair through the overridden indexer. An unknown keyword
        // therefore fails with the ArgumentException from InvalidKeyword, and a bad number or flag
        // fails with the conversion exception raised in TrySetValue.
        base.ConnectionString = updated.BuildString();
      }
    }

    /// <summary>
    /// Marked as the default property for designers. The setter stores any text; nothing in this
    /// class checks the value against the candidate list offered to the editor.
    /// </summary>
    [MyBrowsable]
    [DefaultValue("Auto")]
    [Category("Authentication")]
    [Description(@"The type of authentication to use when connecting to Xero.")]
    [TypeConverter(typeof(XeroConnectionStringBuilderConverter)), CandidateValue("Auto,OAuth,PKCE")]
    [DisplayName("Auth Scheme")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string AuthScheme {
      get { return _AuthScheme; }
      // Every property setter uses this two-step pattern: the field takes the typed value, then
      // SetValue records the display name in the base store. That record is what makes the
      // ConnectionString getter emit the setting later. Without the second step, the value would
      // still be readable but never serialized.
      set {
        _AuthScheme = value;
        SetValue("Auth Scheme", value);
      }
    }

    /// <summary>
    /// Typed bool: through the indexer, "auto cache=TRUE" sets it to true, while "auto cache=1"
    /// throws a FormatException from Convert.ToBoolean.
    /// </summary>
    [DisplayName("Auto Cache")]
    [Description(@"Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
    [Category("Caching")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.All)]
    
    public bool AutoCache {
      get { return _AutoCache; }
      set {
        _AutoCache = value;
        // SetValue turns the bool into the text "True" or "False" for the base store.
        SetValue("Auto Cache", value);
      }
    }

    /// <summary>
    /// Offers True and False as editor choices but is a plain string. "yes" is stored as given, and
    /// the default "False" is text, not a boolean.
    /// </summary>
    [Description(@"Set this property to true automatically include extra details on BankTransfers, ContactGroups, ExpenseClaims, ExpenseClaimPayments, ExpenseClaimReceipts and Receipts.")]
    [Category("")]
    [DefaultValue("False")]
    [DisplayName("Auto Expand Details")]
    [RefreshProperties(RefreshProperties.All)]
    [TypeConverter(typeof(XeroConnectionStringBuilderConverter)), CandidateValue("True,False")]
    
    public string AutoExpandDetails {
      get { return _AutoExpandDetails; }
      set {
        _AutoExpandDetails = value;
        SetValue("Auto Expand Details", value);
      }
    }

    /// <summary>
    /// The comma-separated list is kept as one string; nothing in this class splits it or checks
    /// the names in it.
    /// </summary>
    [Description(@"This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
    [DisplayName("Browsable Schemas")]
    [Category("Schema")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string BrowsableSchemas {
      get { return _BrowsableSchemas; }
      set {
        _BrowsableSchemas = value;
        SetValue("Browsable Schemas", value);
      }
    }

    /// <summary>
    /// Its description pairs it with CacheProvider, but this builder stores each of them on its own
    /// and never requires the other to be set.
    /// </summary>
    [DisplayName("Cache Connection")]
    [Description(@"The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
    [Category("Caching")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string CacheConnection {
      get { return _CacheConnection; }
      set {
        _CacheConnection = value;
        SetValue("Cache Connection", value);
      }
    }

    /// <summary>
    /// The default keeps %APPDATA% as literal text, and nothing in this class expands it. The same
    /// literal appears in Clear and Remove, so all three places must change together.
    /// </summary>
    [DisplayName("Cache Location")]
    [Description(@"Specifies the path to the cache when caching to a file.")]
    [Category("Caching")]
    [DefaultValue(@"%APPDATA%\CData\Xero Data Provider")]
    [Editor(typeof(FolderSelector), typeof(UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    
    public string CacheLocation {
      get { return _CacheLocation; }
      set {
        _CacheLocation = value;
        SetValue("Cache Location", value);
      }
    }

    [DisplayName("Cache Metadata")]
    [Description(@"This property determines whether or not to cache the table metadata to a file store.")]
    [Category("Caching")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.All)]
    
    public bool CacheMetadata {
      get { return _CacheMetadata; }
      set {
        _CacheMetadata = value;
        SetValue("Cache Metadata", value);
      }
    }

    [DisplayName("Cache Provider")]
    [Description(@"The name of the provider to be used to cache data.")]
    [Category("Caching")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string CacheProvider {
      get { return _CacheProvider; }
      set {
        _CacheProvider = value;
        SetValue("Cache Provider", value);
      }
    }

    /// <summary>
    /// Convert.ToInt32 in TrySetValue parses the text with the current culture. "600" gives 600,
    /// "abc" throws a FormatException, and a number beyond the Int32 range throws an
    /// OverflowException.
    /// </summary>
    [DisplayName("Cache Tolerance")]
    [Description(@"The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
    [Category("Caching")]
    [DefaultValue(600)]
    [RefreshProperties(RefreshProperties.All)]
    
    public int CacheTolerance {
      get { return _CacheTolerance; }
      set {
        _CacheTolerance = value;
        SetValue("Cache Tolerance", value);
      }
    }

    [DisplayName("Callback URL")]
    [Description(@"The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string CallbackURL {
      get { return _CallbackURL; }
      set {
        _CallbackURL = value;
        SetValue("Callback URL", value);
      }
    }

    [DisplayName("Connection Life Time")]
    [Description(@"The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
    [Category("")]
    [DefaultValue(0)]
    [RefreshProperties(RefreshProperties.All)]
    
    public int ConnectionLifeTime {
      get { return _ConnectionLifeTime; }
      set {
        _ConnectionLifeTime = value;
        SetValue("Connection Life Time", value);
      }
    }

    /// <summary>
    /// PasswordPropertyText only masks the value in property grids. Once set, the ConnectionString
    /// getter writes it out like any other setting.
    /// </summary>
    [DisplayName("Firewall Password")]
    [PasswordPropertyText(true)]
    [Description(@"A password used to authenticate to a proxy-based firewall.")]
    [Category("Firewall")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string FirewallPassword {
      get { return _FirewallPassword; }
      set {
        _FirewallPassword = value;
        SetValue("Firewall Password", value);
      }
    }

    /// <summary>
    /// The default 0 lives only in the field, so the port is omitted from ConnectionString until it
    /// is assigned. Assigning 0 explicitly still records the key, and "firewall port=0" is then
    /// emitted.
    /// </summary>
    [DisplayName("Firewall Port")]
    [Description(@"The TCP port for a proxy-based firewall.")]
    [Category("Firewall")]
    [DefaultValue(0)]
    [RefreshProperties(RefreshProperties.All)]
    
    public int FirewallPort {
      get { return _FirewallPort; }
      set {
        _FirewallPort = value;
        SetValue("Firewall Port", value);
      }
    }

    [DisplayName("Firewall Server")]
    [Description(@"The name or IP address of a proxy-based firewall.")]
    [Category("Firewall")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string FirewallServer {
      get { return _FirewallServer; }
      set {
        _FirewallServer = value;
        SetValue("Firewall Server", value);
      }
    }

    [DisplayName("Firewall Type")]
    [Description(@"The protocol used by a proxy-based firewall.")]
    [Category("Firewall")]
    [DefaultValue("NONE")]
    [TypeConverter(typeof(XeroConnectionStringBuilderConverter)), CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string FirewallType {
      get { return _FirewallType; }
      set {
        _FirewallType = value;
        SetValue("Firewall Type", value);
      }
    }

    [DisplayName("Firewall User")]
    [Description(@"The user name to use to authenticate with a proxy-based firewall.")]
    [Category("Firewall")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string FirewallUser {
      get { return _FirewallUser; }
      set {
        _FirewallUser = value;
        SetValue("Firewall User", value);
      }
    }

    [DisplayName("Include Archived")]
    [Description(@"Set this property to include archived records.")]
    [Category("")]
    [TypeConverter(typeof(XeroConnectionStringBuilderConverter)), CandidateValue("True,False")]
    [DefaultValue("False")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string IncludeArchived {
      get { return _IncludeArchived; }
      set {
        _IncludeArchived = value;
        SetValue("Include Archived", value);
      }
    }

    [DisplayName("Initiate OAuth")]
    [Description(@"Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
    [Category("OAuth")]
    [TypeConverter(typeof(XeroConnectionStringBuilderConverter)), CandidateValue("OFF,GETANDREFRESH,REFRESH")]
    [DefaultValue("OFF")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string InitiateOAuth {
      get { return _InitiateOAuth; }
      set {
        _InitiateOAuth = value;
        SetValue("Initiate OAuth", value);
      }
    }

    [DisplayName("Location")]
    [Description(@"A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
    [Category("Schema")]
    [DefaultValue(@"%APPDATA%\CData\Xero Data Provider\Schema")]
    [Editor(typeof(FolderSelector), typeof(UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    
    public string Location {
      get { return _Location; }
      set {
        _Location = value;
        SetValue("Location", value);
      }
    }

    [DisplayName("Logfile")]
    [Description(@"A filepath which designates the name and location of the log file.")]
    [Category("Logging")]
    [DefaultValue("")]
    [Editor(typeof(FileSelector), typeof(UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    
    public string Logfile {
      get { return _Logfile; }
      set {
        _Logfile = value;
        SetValue("Logfile", value);
      }
    }

    [DisplayName("Log Modules")]
    [Description(@"Core modules to be included in the log file.")]
    [Category("Logging")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string LogModules {
      get { return _LogModules; }
      set {
        _LogModules = value;
        SetValue("Log Modules", value);
      }
    }

    [DisplayName("Max Log File Count")]
    [Description(@"A string specifying the maximum file count of log files.")]
    [Category("Logging")]
    [DefaultValue(-1)]
    [RefreshProperties(RefreshProperties.All)]
    
    public int MaxLogFileCount {
      get { return _MaxLogFileCount; }
      set {
        _MaxLogFileCount = value;
        SetValue("Max Log File Count", value);
      }
    }

    [DisplayName("Max Log File Size")]
    [Description(@"A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
    [Category("Logging")]
    [DefaultValue("100MB")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string MaxLogFileSize {
      get { return _MaxLogFileSize; }
      set {
        _MaxLogFileSize = value;
        SetValue("Max Log File Size", value);
      }
    }

    [DisplayName("Max Rows")]
    [Description(@"Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
    [Category("")]
    [DefaultValue(-1)]
    [RefreshProperties(RefreshProperties.All)]
    
    public int MaxRows {
      get { return _MaxRows; }
      set {
        _MaxRows = value;
        SetValue("Max Rows", value);
      }
    }

    [DisplayName("OAuth Access Token")]
    [Description(@"The access token for connecting using OAuth.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string OAuthAccessToken {
      get { return _OAuthAccessToken; }
      set {
        _OAuthAccessToken = value;
        SetValue("OAuth Access Token", value);
      }
    }

    [DisplayName("OAuth Access Token Secret")]
    [Description(@"The OAuth access token secret for connecting using OAuth.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string OAuthAccessTokenSecret {
      get { return _OAuthAccessTokenSecret; }
      set {
        _OAuthAccessTokenSecret = value;
        SetValue("OAuth Access Token Secret", value);
      }
    }

    [DisplayName("OAuth Client Id")]
    [Description(@"The client ID assigned when you register your application with an OAuth authorization server.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string OAuthClientId {
      get { return _OAuthClientId; }
      set {
        _OAuthClientId = value;
        SetValue("OAuth Client Id", value);
      }
    }

    [DisplayName("OAuth Client Secret")]
    [Description(@"The client secret assigned when you register your application with an OAuth authorization server.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string OAuthClientSecret {
      get { return _OAuthClientSecret; }
      set {
        _OAuthClientSecret = value;
        SetValue("OAuth Client Secret", value);
      }
    }

    /// <summary>
    /// Held as text, so a lifetime such as "3600" is stored unchanged, with no numeric parsing or
    /// range check in this class.
    /// </summary>
    [DisplayName("OAuth Expires In")]
    [Description(@"The lifetime in seconds of the OAuth AccessToken.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string OAuthExpiresIn {
      get { return _OAuthExpiresIn; }
      set {
        _OAuthExpiresIn = value;
        SetValue("OAuth Expires In", value);
      }
    }

    [DisplayName("OAuth Refresh Token")]
    [Description(@"The OAuth refresh token for the corresponding OAuth access token.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string OAuthRefreshToken {
      get { return _OAuthRefreshToken; }
      set {
        _OAuthRefreshToken = value;
        SetValue("OAuth Refresh Token", value);
      }
    }

    [DisplayName("OAuth Settings Location")]
    [Description(@"The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.")]
    [Category("OAuth")]
    [DefaultValue(@"%APPDATA%\CData\Xero Data Provider\OAuthSettings.txt")]
    [Editor(typeof(FileSelector), typeof(UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    
    public string OAuthSettingsLocation {
      get { return _OAuthSettingsLocation; }
      set {
        _OAuthSettingsLocation = value;
        SetValue("OAuth Settings Location", value);
      }
    }

    [DisplayName("OAuth Token Timestamp")]
    [Description(@"The Unix epoch timestamp in milliseconds when the current Access Token was created.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string OAuthTokenTimestamp {
      get { return _OAuthTokenTimestamp; }
      set {
        _OAuthTokenTimestamp = value;
        SetValue("OAuth Token Timestamp", value);
      }
    }

    [DisplayName("OAuth Verifier")]
    [Description(@"The verifier code returned from the OAuth authorization URL.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string OAuthVerifier {
      get { return _OAuthVerifier; }
      set {
        _OAuthVerifier = value;
        SetValue("OAuth Verifier", value);
      }
    }

    [DisplayName("Offline")]
    [Description(@"Use offline mode to get the data from the cache instead of the live source.")]
    [Category("Caching")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.All)]
    
    public bool Offline {
      get { return _Offline; }
      set {
        _Offline = value;
        SetValue("Offline", value);
      }
    }

    /// <summary>
    /// Kept as one opaque string; this class does not split its content into separate keywords or
    /// route it to the extra keyword dictionary.
    /// </summary>
    [DisplayName("Other")]
    [Description(@"These hidden properties are used only in specific use cases.")]
    [Category("")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string Other {
      get { return _Other; }
      set {
        _Other = value;
        SetValue("Other", value);
      }
    }

    [DisplayName("Pool Idle Timeout")]
    [Description(@"The allowed idle time for a connection before it is closed.")]
    [Category("")]
    [DefaultValue(60)]
    [RefreshProperties(RefreshProperties.All)]
    
    public int PoolIdleTimeout {
      get { return _PoolIdleTimeout; }
      set {
        _PoolIdleTimeout = value;
        SetValue("Pool Idle Timeout", value);
      }
    }

    [DisplayName("Pool Max Size")]
    [Description(@"The maximum connections in the pool.")]
    [Category("")]
    [DefaultValue(100)]
    [RefreshProperties(RefreshProperties.All)]
    
    public int PoolMaxSize {
      get { return _PoolMaxSize; }
      set {
        _PoolMaxSize = value;
        SetValue("Pool Max Size", value);
      }
    }

    /// <summary>
    /// The pool settings are independent integers here. No check relates the minimum to the maximum
    /// or rejects negative values.
    /// </summary>
    [DisplayName("Pool Min Size")]
    [Description(@"The minimum number of connections in the pool.")]
    [Category("")]
    [DefaultValue(1)]
    [RefreshProperties(RefreshProperties.All)]
    
    public int PoolMinSize {
      get { return _PoolMinSize; }
      set {
        _PoolMinSize = value;
        SetValue("Pool Min Size", value);
      }
    }

    [DisplayName("Pool Wait Time")]
    [Description(@"The max seconds to wait for an available connection.")]
    [Category("")]
    [DefaultValue(60)]
    [RefreshProperties(RefreshProperties.All)]
    
    public int PoolWaitTime {
      get { return _PoolWaitTime; }
      set {
        _PoolWaitTime = value;
        SetValue("Pool Wait Time", value);
      }
    }

    [DisplayName("Proxy Auth Scheme")]
    [Description(@"The authentication type to use to authenticate to the ProxyServer proxy.")]
    [Category("Proxy")]
    [DefaultValue("BASIC")]
    [TypeConverter(typeof(XeroConnectionStringBuilderConverter)), CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string ProxyAuthScheme {
      get { return _ProxyAuthScheme; }
      set {
        _ProxyAuthScheme = value;
        SetValue("Proxy Auth Scheme", value);
      }
    }

    /// <summary>
    /// Defaults to true. Setting ProxyServer or any other proxy field leaves this flag unchanged,
    /// because every property in this class is independent of the others.
    /// </summary>
    [DisplayName("Proxy Auto Detect")]
    [Description(@"This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
    [Category("Proxy")]
    [DefaultValue(true)]
    [RefreshProperties(RefreshProperties.All)]
    
    public bool ProxyAutoDetect {
      get { return _ProxyAutoDetect; }
      set {
        _ProxyAutoDetect = value;
        SetValue("Proxy Auto Detect", value);
      }
    }

    [DisplayName("Proxy Exceptions")]
    [Description(@"A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
    [Category("Proxy")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string ProxyExceptions {
      get { return _ProxyExceptions; }
      set {
        _ProxyExceptions = value;
        SetValue("Proxy Exceptions", value);
      }
    }

    [DisplayName("Proxy Password")]
    [PasswordPropertyText(true)]
    [Description(@"A password to be used to authenticate to the ProxyServer proxy.")]
    [Category("Proxy")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string ProxyPassword {
      get { return _ProxyPassword; }
      set {
        _ProxyPassword = value;
        SetValue("Proxy Password", value);
      }
    }

    [DisplayName("Proxy Port")]
    [Description(@"The TCP port the ProxyServer proxy is running on.")]
    [Category("Proxy")]
    [DefaultValue(80)]
    [RefreshProperties(RefreshProperties.All)]
    
    public int ProxyPort {
      get { return _ProxyPort; }
      set {
        _ProxyPort = value;
        SetValue("Proxy Port", value);
      }
    }

    [DisplayName("Proxy Server")]
    [Description(@"The hostname or IP address of a proxy to route HTTP traffic through.")]
    [Category("Proxy")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string ProxyServer {
      get { return _ProxyServer; }
      set {
        _ProxyServer = value;
        SetValue("Proxy Server", value);
      }
    }

    [DisplayName("Proxy SSL Type")]
    [Description(@"The SSL type to use when connecting to the ProxyServer proxy.")]
    [Category("Proxy")]
    [DefaultValue("AUTO")]
    [TypeConverter(typeof(XeroConnectionStringBuilderConverter)), CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string ProxySSLType {
      get { return _ProxySSLType; }
      set {
        _ProxySSLType = value;
        SetValue("Proxy SSL Type", value);
      }
    }

    [DisplayName("Proxy User")]
    [Description(@"A user name to be used to authenticate to the ProxyServer proxy.")]
    [Category("Proxy")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string ProxyUser {
      get { return _ProxyUser; }
      set {
        _ProxyUser = value;
        SetValue("Proxy User", value);
      }
    }

    [DisplayName("Pseudo Columns")]
    [Description(@"This property indicates whether or not to include pseudo columns as columns to the table.")]
    [Category("")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string PseudoColumns {
      get { return _PseudoColumns; }
      set {
        _PseudoColumns = value;
        SetValue("Pseudo Columns", value);
      }
    }

    [DisplayName("Readonly")]
    [Description(@"You can use this property to enforce read-only access to Xero from the provider.")]
    [Category("")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.All)]
    
    public bool Readonly {
      get { return _Readonly; }
      set {
        _Readonly = value;
        SetValue("Readonly", value);
      }
    }

    [DisplayName("Retry Daily Limit")]
    [Description(@"Whether to wait when Xero reports that the provider has hit its daily limit.")]
    [Category("")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.All)]
    
    public bool RetryDailyLimit {
      get { return _RetryDailyLimit; }
      set {
        _RetryDailyLimit = value;
        SetValue("Retry Daily Limit", value);
      }
    }

    /// <summary>
    /// Unlike the numeric settings, this wait time is text. TrySetValue stores "10000" or any other
    /// string without converting it to an integer.
    /// </summary>
    [DisplayName("Retry Wait Time")]
    [Description(@"How long to wait when a request hits the Xero API limit, in milliseconds.")]
    [Category("")]
    [DefaultValue("10000")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string RetryWaitTime {
      get { return _RetryWaitTime; }
      set {
        _RetryWaitTime = value;
        SetValue("Retry Wait Time", value);
      }
    }

    [DisplayName("RTK")]
    [Description(@"The runtime key used for licensing.")]
    [Category("")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string RTK {
      get { return _RTK; }
      set {
        _RTK = value;
        SetValue("RTK", value);
      }
    }

    /// <summary>
    /// One of two properties carrying MyBrowsable. As with the other candidate-value properties,
    /// the setter accepts text outside the listed choices.
    /// </summary>
    [MyBrowsable]
    [DisplayName("Schema")]
    [Description(@"The Xero API you want to access as a database schema.")]
    [Category("Authentication")]
    [DefaultValue("ACCOUNTING")]
    [TypeConverter(typeof(XeroConnectionStringBuilderConverter)), CandidateValue("ACCOUNTING,ASSETS,PAYROLLAUS,FILES,PROJECTS")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string Schema {
      get { return _Schema; }
      set {
        _Schema = value;
        SetValue("Schema", value);
      }
    }

    [DisplayName("Scope")]
    [Description(@"This determines the scopes that the OAuth application requests from Xero.")]
    [Category("OAuth")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string Scope {
      get { return _Scope; }
      set {
        _Scope = value;
        SetValue("Scope", value);
      }
    }

    /// <summary>
    /// The multiline editor only affects how the value is entered in a designer. The certificate
    /// text, line breaks included, is stored as a single string.
    /// </summary>
    [DisplayName("SSL Server Cert")]
    [Description(@"The certificate to be accepted from the server when connecting using TLS/SSL.")]
    [Category("SSL")]
    [DefaultValue("")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    
    public string SSLServerCert {
      get { return _SSLServerCert; }
      set {
        _SSLServerCert = value;
        SetValue("SSL Server Cert", value);
      }
    }

    [DisplayName("Support Enhanced SQL")]
    [Description(@"This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.")]
    [Category("")]
    [DefaultValue(true)]
    [RefreshProperties(RefreshProperties.All)]
    
    public bool SupportEnhancedSQL {
      get { return _SupportEnhancedSQL; }
      set {
        _SupportEnhancedSQL = value;
        SetValue("Support Enhanced SQL", value);
      }
    }

    [DisplayName("Tables")]
    [Description(@"This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
    [Category("Schema")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string Tables {
      get { return _Tables; }
      set {
        _Tables = value;
        SetValue("Tables", value);
      }
    }

    [DisplayName("Tenant")]
    [Description(@"Sets the Xero organization to connect to. Can be a name or tenant ID.")]
    [Category("Authentication")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string Tenant {
      get { return _Tenant; }
      set {
        _Tenant = value;
        SetValue("Tenant", value);
      }
    }

    [DisplayName("Timeout")]
    [Description(@"The value in seconds until the timeout error is thrown, canceling the operation.")]
    [Category("")]
    [DefaultValue(60)]
    [RefreshProperties(RefreshProperties.All)]
    
    public int Timeout {
      get { return _Timeout; }
      set {
        _Timeout = value;
        SetValue("Timeout", value);
      }
    }

    [DisplayName("Use Connection Pooling")]
    [Description(@"This property enables connection pooling.")]
    [Category("")]
    [DefaultValue(false)]
    [RefreshProperties(RefreshProperties.All)]
    
    public bool UseConnectionPooling {
      get { return _UseConnectionPooling; }
      set {
        _UseConnectionPooling = value;
        SetValue("Use Connection Pooling", value);
      }
    }

    /// <summary>
    /// A string field whose default is the text "1"; values pass through Convert.ToString with no
    /// numeric check.
    /// </summary>
    [DisplayName("Verbosity")]
    [Description(@"The verbosity level that determines the amount of detail included in the log file.")]
    [Category("Logging")]
    [DefaultValue("1")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string Verbosity {
      get { return _Verbosity; }
      set {
        _Verbosity = value;
        SetValue("Verbosity", value);
      }
    }

    [DisplayName("Views")]
    [Description(@"Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
    [Category("Schema")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    
    public string Views {
      get { return _Views; }
      set {
        _Views = value;
        SetValue("Views", value);
      }
    }

    /// <summary>
    /// Unlike the base indexer, both directions go through keyword normalization, and an unknown
    /// keyword throws instead of returning null. A read returns the boxed typed field, so
    /// this["timeout"] gives the int 60 by default, not the text "60".
    /// </summary>
    public override object this[string key] {
      get {
        object value = null;
        if (TryGetValue(key, out value)) {
          return value;
        } else {
          // InvalidKeyword only builds the exception, and the throw happens here; the message
          // carries the caller's original spelling of the key.
          throw InvalidKeyword(key);
        }
      }
      set {
        // A known keyword can still throw from this setter, since TrySetValue lets conversion
        // exceptions from Convert escape unchanged.
        if (!TrySetValue(key, value)) {
          throw InvalidKeyword(key);
        }
      }
    }

    /// <summary>
    /// Every default here must match the DefaultValue attribute of its property and the value
    /// Remove restores. Changing one place alone would make Clear, Remove and the designer
    /// disagree.
    /// </summary>
    public override void Clear() {
      _AuthScheme = @"Auto";
      _AutoCache = false;
      _AutoExpandDetails = @"False";
      _BrowsableSchemas = @"";
      _CacheConnection = @"";
      _CacheLocation = @"%APPDATA%\CData\Xero Data Provider";
      _CacheMetadata = false;
      _CacheProvider = @"";
      _CacheTolerance = 600;
      _CallbackURL = @"";
      _ConnectionLifeTime = 0;
      _FirewallPassword = @"";
      _FirewallPort = 0;
      _FirewallServer = @"";
      _FirewallType = @"NONE";
      _FirewallUser = @"";
      _IncludeArchived = @"False";
      _InitiateOAuth = @"OFF";
      _Location = @"%APPDATA%\CData\Xero Data Provider\Schema";
      _Logfile = @"";
      _LogModules = @"";
      _MaxLogFileCount = -1;
      _MaxLogFileSize = @"100MB";
      _MaxRows = -1;
      _OAuthAccessToken = @"";
      _OAuthAccessTokenSecret = @"";
      _OAuthClientId = @"";
      _OAuthClientSecret = @"";
      _OAuthExpiresIn = @"";
      _OAuthRefreshToken = @"";
      _OAuthSettingsLocation = @"%APPDATA%\CData\Xero Data Provider\OAuthSettings.txt";
      _OAuthTokenTimestamp = @"";
      _OAuthVerifier = @"";
      _Offline = false;
      _Other = @"";
      _PoolIdleTimeout = 60;
      _PoolMaxSize = 100;
      _PoolMinSize = 1;
      _PoolWaitTime = 60;
      _ProxyAuthScheme = @"BASIC";
      _ProxyAutoDetect = true;
      _ProxyExceptions = @"";
      _ProxyPassword = @"";
      _ProxyPort = 80;
      _ProxyServer = @"";
      _ProxySSLType = @"AUTO";
      _ProxyUser = @"";
      _PseudoColumns = @"";
      _Readonly = false;
      _RetryDailyLimit = false;
      _RetryWaitTime = @"10000";
      _RTK = @"";
      _Schema = @"ACCOUNTING";
      _Scope = @"";
      _SSLServerCert = @"";
      _SupportEnhancedSQL = true;
      _Tables = @"";
      _Tenant = @"";
      _Timeout = 60;
      _UseConnectionPooling = false;
      _Verbosity = @"1";
      _Views = @"";
    // Dropping the side dictionary erases every extra keyword value at once; the next access
    // through UndocumentedProperties creates an empty one.
    _undocumentedProperties = null;
      // base.Clear empties the store of set keys, so afterwards the ConnectionString getter emits
      // nothing until a property is assigned again.
      base.Clear();
    }

    /// <summary>
    /// Returns the 62 documented display names, with spaces and original casing, whether each was
    /// set or not. Extra keywords and anything else in the base store are left out, and the
    /// ConnectionString getter takes its output order from this list.
    /// </summary>
    public override ICollection Keys {
      get {
        if (_validKeyWords == null) {
          List<string> _keys = new List<string>();
          // These spaced names must match, ignoring case, the names passed to SetValue. Otherwise
          // ShouldSerialize would not find the recorded key and the setting would never be
          // serialized.
          _keys.Add("Auth Scheme");
          _keys.Add("Auto Cache");
          _keys.Add("Auto Expand Details");
          _keys.Add("Browsable Schemas");
          _keys.Add("Cache Connection");
          _keys.Add("Cache Location");
          _keys.Add("Cache Metadata");
          _keys.Add("Cache Provider");
          _keys.Add("Cache Tolerance");
          _keys.Add("Callback URL");
          _keys.Add("Connection Life Time");
          _keys.Add("Firewall Password");
          _keys.Add("Firewall Port");
          _keys.Add("Firewall Server");
          _keys.Add("Firewall Type");
          _keys.Add("Firewall User");
          _keys.Add("Include Archived");
          _keys.Add("Initiate OAuth");
          _keys.Add("Location");
          _keys.Add("Logfile");
          _keys.Add("Log Modules");
          _keys.Add("Max Log File Count");
          _keys.Add("Max Log File Size");
          _keys.Add("Max Rows");
          _keys.Add("OAuth Access Token");
          _keys.Add("OAuth Access Token Secret");
          _keys.Add("OAuth Client Id");
          _keys.Add("OAuth Client Secret");
          _keys.Add("OAuth Expires In");
          _keys.Add("OAuth Refresh Token");
          _keys.Add("OAuth Settings Location");
          _keys.Add("OAuth Token Timestamp");
          _keys.Add("OAuth Verifier");
          _keys.Add("Offline");
          _keys.Add("Other");
          _keys.Add("Pool Idle Timeout");
          _keys.Add("Pool Max Size");
          _keys.Add("Pool Min Size");
          _keys.Add("Pool Wait Time");
          _keys.Add("Proxy Auth Scheme");
          _keys.Add("Proxy Auto Detect");
          _keys.Add("Proxy Exceptions");
          _keys.Add("Proxy Password");
          _keys.Add("Proxy Port");
          _keys.Add("Proxy Server");
          _keys.Add("Proxy SSL Type");
          _keys.Add("Proxy User");
          _keys.Add("Pseudo Columns");
          _keys.Add("Readonly");
          _keys.Add("Retry Daily Limit");
          _keys.Add("Retry Wait Time");
          _keys.Add("RTK");
          _keys.Add("Schema");
          _keys.Add("Scope");
          _keys.Add("SSL Server Cert");
          _keys.Add("Support Enhanced SQL");
          _keys.Add("Tables");
          _keys.Add("Tenant");
          _keys.Add("Timeout");
          _keys.Add("Use Connection Pooling");
          _keys.Add("Verbosity");
          _keys.Add("Views");
          // Wrapping the array in a ReadOnlyCollection keeps callers from changing the cached list
          // shared by later reads.
          _validKeyWords = new ReadOnlyCollection<string>(_keys.ToArray());
        }
        return _validKeyWords;
      }
    }

    /// <summary>
    /// Matches only the spaced display names, ignoring case. Remove("ProxyPort") falls to the final
    /// else and returns false without touching anything, while "Proxy Port" works. An extra keyword
    /// also returns false here, since its value lives in the side dictionary rather than in the
    /// base store.
    /// </summary>
    public override bool Remove(string key) {
      if ((0 == _comparer.Compare(key, "Auth Scheme"))) {
        // The field is reset only when the base store actually held the key. Removing a setting
        // that was never assigned returns false and leaves the field unchanged.
        if (base.Remove(key)) {
          _AuthScheme = @"Auto";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Auto Cache"))) {
        if (base.Remove(key)) {
          _AutoCache = false;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Auto Expand Details"))) {
        if (base.Remove(key)) {
          _AutoExpandDetails = @"False";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Browsable Schemas"))) {
        if (base.Remove(key)) {
          _BrowsableSchemas = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Cache Connection"))) {
        if (base.Remove(key)) {
          _CacheConnection = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Cache Location"))) {
        if (base.Remove(key)) {
          _CacheLocation = @"%APPDATA%\CData\Xero Data Provider";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Cache Metadata"))) {
        if (base.Remove(key)) {
          _CacheMetadata = false;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Cache Provider"))) {
        if (base.Remove(key)) {
          _CacheProvider = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Cache Tolerance"))) {
        if (base.Remove(key)) {
          _CacheTolerance = 600;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Callback URL"))) {
        if (base.Remove(key)) {
          _CallbackURL = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Connection Life Time"))) {
        if (base.Remove(key)) {
          _ConnectionLifeTime = 0;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Firewall Password"))) {
        if (base.Remove(key)) {
          _FirewallPassword = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Firewall Port"))) {
        if (base.Remove(key)) {
          _FirewallPort = 0;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Firewall Server"))) {
        if (base.Remove(key)) {
          _FirewallServer = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Firewall Type"))) {
        if (base.Remove(key)) {
          _FirewallType = @"NONE";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Firewall User"))) {
        if (base.Remove(key)) {
          _FirewallUser = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Include Archived"))) {
        if (base.Remove(key)) {
          _IncludeArchived = @"False";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Initiate OAuth"))) {
        if (base.Remove(key)) {
          _InitiateOAuth = @"OFF";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Location"))) {
        if (base.Remove(key)) {
          _Location = @"%APPDATA%\CData\Xero Data Provider\Schema";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Logfile"))) {
        if (base.Remove(key)) {
          _Logfile = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Log Modules"))) {
        if (base.Remove(key)) {
          _LogModules = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Max Log File Count"))) {
        if (base.Remove(key)) {
          _MaxLogFileCount = -1;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Max Log File Size"))) {
        if (base.Remove(key)) {
          _MaxLogFileSize = @"100MB";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Max Rows"))) {
        if (base.Remove(key)) {
          _MaxRows = -1;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "OAuth Access Token"))) {
        if (base.Remove(key)) {
          _OAuthAccessToken = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "OAuth Access Token Secret"))) {
        if (base.Remove(key)) {
          _OAuthAccessTokenSecret = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "OAuth Client Id"))) {
        if (base.Remove(key)) {
          _OAuthClientId = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "OAuth Client Secret"))) {
        if (base.Remove(key)) {
          _OAuthClientSecret = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "OAuth Expires In"))) {
        if (base.Remove(key)) {
          _OAuthExpiresIn = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "OAuth Refresh Token"))) {
        if (base.Remove(key)) {
          _OAuthRefreshToken = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "OAuth Settings Location"))) {
        if (base.Remove(key)) {
          _OAuthSettingsLocation = @"%APPDATA%\CData\Xero Data Provider\OAuthSettings.txt";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "OAuth Token Timestamp"))) {
        if (base.Remove(key)) {
          _OAuthTokenTimestamp = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "OAuth Verifier"))) {
        if (base.Remove(key)) {
          _OAuthVerifier = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Offline"))) {
        if (base.Remove(key)) {
          _Offline = false;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Other"))) {
        if (base.Remove(key)) {
          _Other = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Pool Idle Timeout"))) {
        if (base.Remove(key)) {
          _PoolIdleTimeout = 60;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Pool Max Size"))) {
        if (base.Remove(key)) {
          _PoolMaxSize = 100;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Pool Min Size"))) {
        if (base.Remove(key)) {
          _PoolMinSize = 1;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Pool Wait Time"))) {
        if (base.Remove(key)) {
          _PoolWaitTime = 60;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Proxy Auth Scheme"))) {
        if (base.Remove(key)) {
          _ProxyAuthScheme = @"BASIC";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Proxy Auto Detect"))) {
        if (base.Remove(key)) {
          _ProxyAutoDetect = true;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Proxy Exceptions"))) {
        if (base.Remove(key)) {
          _ProxyExceptions = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Proxy Password"))) {
        if (base.Remove(key)) {
          _ProxyPassword = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Proxy Port"))) {
        if (base.Remove(key)) {
          _ProxyPort = 80;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Proxy Server"))) {
        if (base.Remove(key)) {
          _ProxyServer = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Proxy SSL Type"))) {
        if (base.Remove(key)) {
          _ProxySSLType = @"AUTO";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Proxy User"))) {
        if (base.Remove(key)) {
          _ProxyUser = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Pseudo Columns"))) {
        if (base.Remove(key)) {
          _PseudoColumns = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Readonly"))) {
        if (base.Remove(key)) {
          _Readonly = false;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Retry Daily Limit"))) {
        if (base.Remove(key)) {
          _RetryDailyLimit = false;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Retry Wait Time"))) {
        if (base.Remove(key)) {
          _RetryWaitTime = @"10000";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "RTK"))) {
        if (base.Remove(key)) {
          _RTK = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Schema"))) {
        if (base.Remove(key)) {
          _Schema = @"ACCOUNTING";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Scope"))) {
        if (base.Remove(key)) {
          _Scope = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "SSL Server Cert"))) {
        if (base.Remove(key)) {
          _SSLServerCert = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Support Enhanced SQL"))) {
        if (base.Remove(key)) {
          _SupportEnhancedSQL = true;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Tables"))) {
        if (base.Remove(key)) {
          _Tables = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Tenant"))) {
        if (base.Remove(key)) {
          _Tenant = @"";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Timeout"))) {
        if (base.Remove(key)) {
          _Timeout = 60;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Use Connection Pooling"))) {
        if (base.Remove(key)) {
          _UseConnectionPooling = false;
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Verbosity"))) {
        if (base.Remove(key)) {
          _Verbosity = @"1";
          return true;
        }
      } else if ((0 == _comparer.Compare(key, "Views"))) {
        if (base.Remove(key)) {
          _Views = @"";
          return true;
        }
      } else {
        return false;
      }
      // Reached when a display name matched but the base store did not contain that key.
      return false;
    }

    /// <summary>
    /// Reports whether a keyword is recognized, not whether it was set: the compact and the spaced
    /// spelling of each documented property return true even at the default. No whitespace is
    /// stripped, so "Auth  Scheme" with two spaces returns false here, though TryGetValue resolves
    /// it. Extra keywords are true only if the base store holds them, and TrySetValue never writes
    /// them there.
    /// </summary>
    public override bool ContainsKey(string keyword) {
      return (_comparer.Compare(keyword, "AuthScheme") == 0) || (_comparer.Compare(keyword, "Auth Scheme") == 0) || 
        (_comparer.Compare(keyword, "AutoCache") == 0) || (_comparer.Compare(keyword, "Auto Cache") == 0) || 
        (_comparer.Compare(keyword, "AutoExpandDetails") == 0) || (_comparer.Compare(keyword, "Auto Expand Details") == 0) || 
        (_comparer.Compare(keyword, "BrowsableSchemas") == 0) || (_comparer.Compare(keyword, "Browsable Schemas") == 0) || 
        (_comparer.Compare(keyword, "CacheConnection") == 0) || (_comparer.Compare(keyword, "Cache Connection") == 0) || 
        (_comparer.Compare(keyword, "CacheLocation") == 0) || (_comparer.Compare(keyword, "Cache Location") == 0) || 
        (_comparer.Compare(keyword, "CacheMetadata") == 0) || (_comparer.Compare(keyword, "Cache Metadata") == 0) || 
        (_comparer.Compare(keyword, "CacheProvider") == 0) || (_comparer.Compare(keyword, "Cache Provider") == 0) || 
        (_comparer.Compare(keyword, "CacheTolerance") == 0) || (_comparer.Compare(keyword, "Cache Tolerance") == 0) || 
        (_comparer.Compare(keyword, "CallbackURL") == 0) || (_comparer.Compare(keyword, "Callback URL") == 0) || 
        (_comparer.Compare(keyword, "ConnectionLifeTime") == 0) || (_comparer.Compare(keyword, "Connection Life Time") == 0) || 
        (_comparer.Compare(keyword, "FirewallPassword") == 0) || (_comparer.Compare(keyword, "Firewall Password") == 0) || 
        (_comparer.Compare(keyword, "FirewallPort") == 0) || (_comparer.Compare(keyword, "Firewall Port") == 0) || 
        (_comparer.Compare(keyword, "FirewallServer") == 0) || (_comparer.Compare(keyword, "Firewall Server") == 0) || 
        (_comparer.Compare(keyword, "FirewallType") == 0) || (_comparer.Compare(keyword, "Firewall Type") == 0) || 
        (_comparer.Compare(keyword, "FirewallUser") == 0) || (_comparer.Compare(keyword, "Firewall User") == 0) || 
        (_comparer.Compare(keyword, "IncludeArchived") == 0) || (_comparer.Compare(keyword, "Include Archived") == 0) || 
        (_comparer.Compare(keyword, "InitiateOAuth") == 0) || (_comparer.Compare(keyword, "Initiate OAuth") == 0) || 
        (_comparer.Compare(keyword, "Location") == 0) || (_comparer.Compare(keyword, "Location") == 0) || 
        (_comparer.Compare(keyword, "Logfile") == 0) || (_comparer.Compare(keyword, "Logfile") == 0) || 
        (_comparer.Compare(keyword, "LogModules") == 0) || (_comparer.Compare(keyword, "Log Modules") == 0) || 
        (_comparer.Compare(keyword, "MaxLogFileCount") == 0) || (_comparer.Compare(keyword, "Max Log File Count") == 0) || 
        (_comparer.Compare(keyword, "MaxLogFileSize") == 0) || (_comparer.Compare(keyword, "Max Log File Size") == 0) || 
        (_comparer.Compare(keyword, "MaxRows") == 0) || (_comparer.Compare(keyword, "Max Rows") == 0) || 
        (_comparer.Compare(keyword, "OAuthAccessToken") == 0) || (_comparer.Compare(keyword, "OAuth Access Token") == 0) || 
        (_comparer.Compare(keyword, "OAuthAccessTokenSecret") == 0) || (_comparer.Compare(keyword, "OAuth Access Token Secret") == 0) || 
        (_comparer.Compare(keyword, "OAuthClientId") == 0) || (_comparer.Compare(keyword, "OAuth Client Id") == 0) || 
        (_comparer.Compare(keyword, "OAuthClientSecret") == 0) || (_comparer.Compare(keyword, "OAuth Client Secret") == 0) || 
        (_comparer.Compare(keyword, "OAuthExpiresIn") == 0) || (_comparer.Compare(keyword, "OAuth Expires In") == 0) || 
        (_comparer.Compare(keyword, "OAuthRefreshToken") == 0) || (_comparer.Compare(keyword, "OAuth Refresh Token") == 0) || 
        (_comparer.Compare(keyword, "OAuthSettingsLocation") == 0) || (_comparer.Compare(keyword, "OAuth Settings Location") == 0) || 
        (_comparer.Compare(keyword, "OAuthTokenTimestamp") == 0) || (_comparer.Compare(keyword, "OAuth Token Timestamp") == 0) || 
        (_comparer.Compare(keyword, "OAuthVerifier") == 0) || (_comparer.Compare(keyword, "OAuth Verifier") == 0) || 
        (_comparer.Compare(keyword, "Offline") == 0) || (_comparer.Compare(keyword, "Offline") == 0) || 
        (_comparer.Compare(keyword, "Other") == 0) || (_comparer.Compare(keyword, "Other") == 0) || 
        (_comparer.Compare(keyword, "PoolIdleTimeout") == 0) || (_comparer.Compare(keyword, "Pool Idle Timeout") == 0) || 
        (_comparer.Compare(keyword, "PoolMaxSize") == 0) || (_comparer.Compare(keyword, "Pool Max Size") == 0) || 
        (_comparer.Compare(keyword, "PoolMinSize") == 0) || (_comparer.Compare(keyword, "Pool Min Size") == 0) || 
        (_comparer.Compare(keyword, "PoolWaitTime") == 0) || (_comparer.Compare(keyword, "Pool Wait Time") == 0) || 
        (_comparer.Compare(keyword, "ProxyAuthScheme") == 0) || (_comparer.Compare(keyword, "Proxy Auth Scheme") == 0) || 
        (_comparer.Compare(keyword, "ProxyAutoDetect") == 0) || (_comparer.Compare(keyword, "Proxy Auto Detect") == 0) || 
        (_comparer.Compare(keyword, "ProxyExceptions") == 0) || (_comparer.Compare(keyword, "Proxy Exceptions") == 0) || 
        (_comparer.Compare(keyword, "ProxyPassword") == 0) || (_comparer.Compare(keyword, "Proxy Password") == 0) || 
        (_comparer.Compare(keyword, "ProxyPort") == 0) || (_comparer.Compare(keyword, "Proxy Port") == 0) || 
        (_comparer.Compare(keyword, "ProxyServer") == 0) || (_comparer.Compare(keyword, "Proxy Server") == 0) || 
        (_comparer.Compare(keyword, "ProxySSLType") == 0) || (_comparer.Compare(keyword, "Proxy SSL Type") == 0) || 
        (_comparer.Compare(keyword, "ProxyUser") == 0) || (_comparer.Compare(keyword, "Proxy User") == 0) || 
        (_comparer.Compare(keyword, "PseudoColumns") == 0) || (_comparer.Compare(keyword, "Pseudo Columns") == 0) || 
        (_comparer.Compare(keyword, "Readonly") == 0) || (_comparer.Compare(keyword, "Readonly") == 0) || 
        (_comparer.Compare(keyword, "RetryDailyLimit") == 0) || (_comparer.Compare(keyword, "Retry Daily Limit") == 0) || 
        (_comparer.Compare(keyword, "RetryWaitTime") == 0) || (_comparer.Compare(keyword, "Retry Wait Time") == 0) || 
        (_comparer.Compare(keyword, "RTK") == 0) || (_comparer.Compare(keyword, "RTK") == 0) || 
        (_comparer.Compare(keyword, "Schema") == 0) || (_comparer.Compare(keyword, "Schema") == 0) || 
        (_comparer.Compare(keyword, "Scope") == 0) || (_comparer.Compare(keyword, "Scope") == 0) || 
        (_comparer.Compare(keyword, "SSLServerCert") == 0) || (_comparer.Compare(keyword, "SSL Server Cert") == 0) || 
        (_comparer.Compare(keyword, "SupportEnhancedSQL") == 0) || (_comparer.Compare(keyword, "Support Enhanced SQL") == 0) || 
        (_comparer.Compare(keyword, "Tables") == 0) || (_comparer.Compare(keyword, "Tables") == 0) || 
        (_comparer.Compare(keyword, "Tenant") == 0) || (_comparer.Compare(keyword, "Tenant") == 0) || 
        (_comparer.Compare(keyword, "Timeout") == 0) || (_comparer.Compare(keyword, "Timeout") == 0) || 
        (_comparer.Compare(keyword, "UseConnectionPooling") == 0) || (_comparer.Compare(keyword, "Use Connection Pooling") == 0) || 
        (_comparer.Compare(keyword, "Verbosity") == 0) || (_comparer.Compare(keyword, "Verbosity") == 0) || 
        (_comparer.Compare(keyword, "Views") == 0) || (_comparer.Compare(keyword, "Views") == 0) || 
        base.ContainsKey(keyword);
    }
    
    /// <summary>
    /// The message is filled in by MessageFormatter with the key exactly as the indexer received
    /// it. TryGetValue and TrySetValue normalize only their own copy of the key, so the caller's
    /// spelling survives.
    /// </summary>
    private Exception InvalidKeyword(string keyword) {
      return new System.ArgumentException(MessageFormatter.Format("Keyword not supported: '{0}'", new object[] { keyword }));
    }

    /// <summary>
    /// Non-null values go through Convert.ToString(object), which formats numbers with the current
    /// culture, while the ConnectionString getter formats the field with the invariant culture.
    /// Within this class the base copy is only tested for presence, never read back as a value.
    /// </summary>
    private void SetValue(string key, object value) {
      base[key] = value == null ? null : Convert.ToString(value);
    }

    /// <summary>
    /// Returns the boxed typed value of the matched property, and returns true for each documented
    /// property whether it was set or not. Callers such as the ConnectionString getter must use
    /// ShouldSerialize to tell explicit settings from defaults.
    /// </summary>
    public override bool TryGetValue(string key, out object value) {
      // Deletes every run of whitespace, then lowercases invariantly, so "Proxy SSL Type",
      // "proxyssltype" and " PROXY ssl type " all become "proxyssltype". A null key throws
      // ArgumentNullException from Regex.Replace before any lookup.
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      value = null;

      // The branches are tried in sequence and the first match returns. A new property needs a
      // matching branch here and in TrySetValue, Keys, ContainsKey, Remove and Clear, with the
      // same compact or spaced spelling.
      if ((0 == _comparer.Compare(key, "authscheme"))) {
        value = AuthScheme;
        return true;
      }
      if ((0 == _comparer.Compare(key, "autocache"))) {
        value = AutoCache;
        return true;
      }
      if ((0 == _comparer.Compare(key, "autoexpanddetails"))) {
        value = AutoExpandDetails;
        return true;
      }
      if ((0 == _comparer.Compare(key, "browsableschemas"))) {
        value = BrowsableSchemas;
        return true;
      }
      if ((0 == _comparer.Compare(key, "cacheconnection"))) {
        value = CacheConnection;
        return true;
      }
      if ((0 == _comparer.Compare(key, "cachelocation"))) {
        value = CacheLocation;
        return true;
      }
      if ((0 == _comparer.Compare(key, "cachemetadata"))) {
        value = CacheMetadata;
        return true;
      }
      if ((0 == _comparer.Compare(key, "cacheprovider"))) {
        value = CacheProvider;
        return true;
      }
      if ((0 == _comparer.Compare(key, "cachetolerance"))) {
        value = CacheTolerance;
        return true;
      }
      if ((0 == _comparer.Compare(key, "callbackurl"))) {
        value = CallbackURL;
        return true;
      }
      if ((0 == _comparer.Compare(key, "connectionlifetime"))) {
        value = ConnectionLifeTime;
        return true;
      }
      if ((0 == _comparer.Compare(key, "firewallpassword"))) {
        value = FirewallPassword;
        return true;
      }
      if ((0 == _comparer.Compare(key, "firewallport"))) {
        value = FirewallPort;
        return true;
      }
      if ((0 == _comparer.Compare(key, "firewallserver"))) {
        value = FirewallServer;
        return true;
      }
      if ((0 == _comparer.Compare(key, "firewalltype"))) {
        value = FirewallType;
        return true;
      }
      if ((0 == _comparer.Compare(key, "firewalluser"))) {
        value = FirewallUser;
        return true;
      }
      if ((0 == _comparer.Compare(key, "includearchived"))) {
        value = IncludeArchived;
        return true;
      }
      if ((0 == _comparer.Compare(key, "initiateoauth"))) {
        value = InitiateOAuth;
        return true;
      }
      if ((0 == _comparer.Compare(key, "location"))) {
        value = Location;
        return true;
      }
      if ((0 == _comparer.Compare(key, "logfile"))) {
        value = Logfile;
        return true;
      }
      if ((0 == _comparer.Compare(key, "logmodules"))) {
        value = LogModules;
        return true;
      }
      if ((0 == _comparer.Compare(key, "maxlogfilecount"))) {
        value = MaxLogFileCount;
        return true;
      }
      if ((0 == _comparer.Compare(key, "maxlogfilesize"))) {
        value = MaxLogFileSize;
        return true;
      }
      if ((0 == _comparer.Compare(key, "maxrows"))) {
        value = MaxRows;
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthaccesstoken"))) {
        value = OAuthAccessToken;
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthaccesstokensecret"))) {
        value = OAuthAccessTokenSecret;
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthclientid"))) {
        value = OAuthClientId;
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthclientsecret"))) {
        value = OAuthClientSecret;
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthexpiresin"))) {
        value = OAuthExpiresIn;
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthrefreshtoken"))) {
        value = OAuthRefreshToken;
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthsettingslocation"))) {
        value = OAuthSettingsLocation;
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthtokentimestamp"))) {
        value = OAuthTokenTimestamp;
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthverifier"))) {
        value = OAuthVerifier;
        return true;
      }
      if ((0 == _comparer.Compare(key, "offline"))) {
        value = Offline;
        return true;
      }
      if ((0 == _comparer.Compare(key, "other"))) {
        value = Other;
        return true;
      }
      if ((0 == _comparer.Compare(key, "poolidletimeout"))) {
        value = PoolIdleTimeout;
        return true;
      }
      if ((0 == _comparer.Compare(key, "poolmaxsize"))) {
        value = PoolMaxSize;
        return true;
      }
      if ((0 == _comparer.Compare(key, "poolminsize"))) {
        value = PoolMinSize;
        return true;
      }
      if ((0 == _comparer.Compare(key, "poolwaittime"))) {
        value = PoolWaitTime;
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyauthscheme"))) {
        value = ProxyAuthScheme;
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyautodetect"))) {
        value = ProxyAutoDetect;
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyexceptions"))) {
        value = ProxyExceptions;
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxypassword"))) {
        value = ProxyPassword;
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyport"))) {
        value = ProxyPort;
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyserver"))) {
        value = ProxyServer;
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyssltype"))) {
        value = ProxySSLType;
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyuser"))) {
        value = ProxyUser;
        return true;
      }
      if ((0 == _comparer.Compare(key, "pseudocolumns"))) {
        value = PseudoColumns;
        return true;
      }
      if ((0 == _comparer.Compare(key, "readonly"))) {
        value = Readonly;
        return true;
      }
      if ((0 == _comparer.Compare(key, "retrydailylimit"))) {
        value = RetryDailyLimit;
        return true;
      }
      if ((0 == _comparer.Compare(key, "retrywaittime"))) {
        value = RetryWaitTime;
        return true;
      }
      if ((0 == _comparer.Compare(key, "rtk"))) {
        value = RTK;
        return true;
      }
      if ((0 == _comparer.Compare(key, "schema"))) {
        value = Schema;
        return true;
      }
      if ((0 == _comparer.Compare(key, "scope"))) {
        value = Scope;
        return true;
      }
      if ((0 == _comparer.Compare(key, "sslservercert"))) {
        value = SSLServerCert;
        return true;
      }
      if ((0 == _comparer.Compare(key, "supportenhancedsql"))) {
        value = SupportEnhancedSQL;
        return true;
      }
      if ((0 == _comparer.Compare(key, "tables"))) {
        value = Tables;
        return true;
      }
      if ((0 == _comparer.Compare(key, "tenant"))) {
        value = Tenant;
        return true;
      }
      if ((0 == _comparer.Compare(key, "timeout"))) {
        value = Timeout;
        return true;
      }
      if ((0 == _comparer.Compare(key, "useconnectionpooling"))) {
        value = UseConnectionPooling;
        return true;
      }
      if ((0 == _comparer.Compare(key, "verbosity"))) {
        value = Verbosity;
        return true;
      }
      if ((0 == _comparer.Compare(key, "views"))) {
        value = Views;
        return true;
      }

      // List.Contains compares case-sensitively, which works only because the normalized key and
      // every list entry are lowercase. A listed keyword that was never set still returns true,
      // with a null value, so only the return value separates it from an unknown keyword.
      if (ProviderUndocumentedPropertyList.Contains(key)) {
        if (UndocumentedProperties.ContainsKey(key))
          value = UndocumentedProperties[key];
        else
          value = null;
        return true;
      }
      // A "_persist_" key counts as found even when absent, leaving value null. TrySetValue never
      // accepts such keys, so only code writing UndocumentedProperties directly can give one a
      // value. Because the key is already lowercased, "_PERSIST_X" is looked up as "_persist_x".
      if (key.StartsWith("_persist_")) {
        if (UndocumentedProperties.ContainsKey(key))
          value = UndocumentedProperties[key];
        return true;
      }
      // Any other keyword is unknown: value stays null, and the indexer turns this false into the
      // ArgumentException from InvalidKeyword.
      return false;
    }

    /// <summary>
    /// Internal, so other code in the assembly can read or fill the extra keyword values directly.
    /// The dictionary uses the default case-sensitive string comparison, so entries must use the
    /// lowercase compact form that TryGetValue and TrySetValue look up.
    /// </summary>
    internal Dictionary<string, string> UndocumentedProperties {
      get {
        if (_undocumentedProperties == null)
          _undocumentedProperties = new Dictionary<string, string>();
        return _undocumentedProperties;
      }
    }

    /// <summary>
    /// Built once per instance on first access and kept through Clear, since the list describes
    /// which keywords are accepted, not what was set.
    /// </summary>
    private List<string> ProviderUndocumentedPropertyList {
      get {
        if (_providerUndocumentedPropertyList == null)
          _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
        return _providerUndocumentedPropertyList;
      }
    }

    /// <summary>
    /// Returns a new list on each call, so every builder owns its own copy. Entries are lowercase
    /// with no spaces, because lookups compare them with the normalized key by case-sensitive
    /// Contains.
    /// </summary>
    private static List<string> GetDefaultUndocumentedPropertyList() {
      return new List<string>(new string[] { "allowloadlocalinfile", "allowlocalinfile", "allownormalizebitasbool", "allowreadonlycolumnsinupdate", "authtoken", "batchsize", "booleanasbit", "booleancolumnsize", "cachecommandtimeout", "cachedriver", "cacheoptions", "cacheschema", "cachestatusconnection", "cachestatusprovider", "cachetransactionsize", "charset", "checkpromptmode", "class", "clientculture", "connectonopen", "connecttimeout", "contentbidiformatstr", "convertdatetimetogmt", "culture", "database", "datestringformat", "datetimestringformat", "dbtable", "defaultcolumnsize", "defaultdecimalprecision", "defaultdecimalscale", "defaultdomain", "defaulttimestampscale", "directquerylimit", "disabletelemetry", "driver", "emptydatevalue", "enabledscripttypes", "enableforeignkeydetection", "enableloosecriteriaevaluation", "enablemultipesyncs", "enablepowerbicriteriamodifier", "encalgo", "enciv", "enckey", "enckeylen", "excludeembeddedschemas", "executestoredprocforschema", "fetchsize", "fixedmimedelimiter", "fixedpkcenonce", "hideconnectionstringinlog", "hideproperties", "ignoretypeerrors", "ignoretypes", "includedualtable", "includesynonyms", "invariantdecimalstring", "jar", "jdbcdriverclassname", "jdbcurl", "limitkeysize", "logprefix", "mapbiginttovarchar", "maptoint", "maptolongvarchar", "maptowvarchar", "maximumcolumnsize", "maxkeycolumnsize", "maxprecision", "maxthreads", "metadatabidiformatstr", "minimumdatetime", "oauthencryptkey", "odadriverclass", "odajndiname", "odapassword", "odapropertyconfigid", "odaurl", "odauser", "oemkey", "password", "pli", "preferreddateformats", "preloaddatalocation", "prompt", "providerpermissions", "pwd", "query", "querycache", "remarksreporting", "replaceinvaliddateswithnull", "replaceinvalidtypeswithnull", "replicateignoredeletederrors", "replicateinterval", "replicatestartdate", "reportmetadataexceptions", "returncatalog", "returnschema", "returnviewsastables", "schemacacheduration", "selectmethod", "setbigstringtryclob", "sslcert", "supportaccesslinkedmode", "supportnativedatatype", "supportscatalogsintabledefinitions", "supportsschemasintabledefinitions", "throwskeynotfound", "timestringformat", "transactionasbatch", "uid", "unitdp", "uppercaseidentifiers", "url", "usecacheinaccesslinkedmode", "useinternalsecurityapi", "user", "userdefinedviews", "username", "userviewsschemaname", "validatestoredprocedureparameters", "validatetenantid", "xeroappauthentication" });
    }

    /// <summary>
    /// Converts the value to the property's type and assigns it through the property setter, which
    /// also records the key in the base store. Conversion errors escape as exceptions rather than a
    /// false return. A null value becomes "" for text, false for flags and 0 for numbers, since
    /// Convert maps null that way.
    /// </summary>
    private bool TrySetValue(string key, object value) {
      // Because every whitespace run is deleted, an oddly split keyword such as "Time out" also
      // resolves to Timeout.
      key = regex.Replace(key, string.Empty).ToLowerInvariant();

      if ((0 == _comparer.Compare(key, "authscheme"))) {
        // Convert.ToString keeps a string as it is and formats any other type, so this["auth
        // scheme"] = 5 stores the text "5".
        AuthScheme = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "autocache"))) {
        AutoCache = Convert.ToBoolean(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "autoexpanddetails"))) {
        AutoExpandDetails = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "browsableschemas"))) {
        BrowsableSchemas = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "cacheconnection"))) {
        CacheConnection = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "cachelocation"))) {
        CacheLocation = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "cachemetadata"))) {
        CacheMetadata = Convert.ToBoolean(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "cacheprovider"))) {
        CacheProvider = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "cachetolerance"))) {
        CacheTolerance = Convert.ToInt32(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "callbackurl"))) {
        CallbackURL = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "connectionlifetime"))) {
        ConnectionLifeTime = Convert.ToInt32(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "firewallpassword"))) {
        FirewallPassword = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "firewallport"))) {
        FirewallPort = Convert.ToInt32(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "firewallserver"))) {
        FirewallServer = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "firewalltype"))) {
        FirewallType = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "firewalluser"))) {
        FirewallUser = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "includearchived"))) {
        IncludeArchived = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "initiateoauth"))) {
        InitiateOAuth = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "location"))) {
        Location = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "logfile"))) {
        Logfile = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "logmodules"))) {
        LogModules = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "maxlogfilecount"))) {
        MaxLogFileCount = Convert.ToInt32(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "maxlogfilesize"))) {
        MaxLogFileSize = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "maxrows"))) {
        MaxRows = Convert.ToInt32(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthaccesstoken"))) {
        OAuthAccessToken = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthaccesstokensecret"))) {
        OAuthAccessTokenSecret = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthclientid"))) {
        OAuthClientId = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthclientsecret"))) {
        OAuthClientSecret = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthexpiresin"))) {
        OAuthExpiresIn = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthrefreshtoken"))) {
        OAuthRefreshToken = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthsettingslocation"))) {
        OAuthSettingsLocation = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthtokentimestamp"))) {
        OAuthTokenTimestamp = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "oauthverifier"))) {
        OAuthVerifier = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "offline"))) {
        Offline = Convert.ToBoolean(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "other"))) {
        Other = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "poolidletimeout"))) {
        PoolIdleTimeout = Convert.ToInt32(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "poolmaxsize"))) {
        PoolMaxSize = Convert.ToInt32(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "poolminsize"))) {
        PoolMinSize = Convert.ToInt32(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "poolwaittime"))) {
        PoolWaitTime = Convert.ToInt32(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyauthscheme"))) {
        ProxyAuthScheme = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyautodetect"))) {
        ProxyAutoDetect = Convert.ToBoolean(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyexceptions"))) {
        ProxyExceptions = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxypassword"))) {
        ProxyPassword = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyport"))) {
        ProxyPort = Convert.ToInt32(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyserver"))) {
        ProxyServer = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyssltype"))) {
        ProxySSLType = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "proxyuser"))) {
        ProxyUser = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "pseudocolumns"))) {
        PseudoColumns = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "readonly"))) {
        Readonly = Convert.ToBoolean(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "retrydailylimit"))) {
        RetryDailyLimit = Convert.ToBoolean(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "retrywaittime"))) {
        RetryWaitTime = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "rtk"))) {
        RTK = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "schema"))) {
        Schema = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "scope"))) {
        Scope = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "sslservercert"))) {
        SSLServerCert = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "supportenhancedsql"))) {
        SupportEnhancedSQL = Convert.ToBoolean(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "tables"))) {
        Tables = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "tenant"))) {
        Tenant = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "timeout"))) {
        Timeout = Convert.ToInt32(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "useconnectionpooling"))) {
        UseConnectionPooling = Convert.ToBoolean(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "verbosity"))) {
        Verbosity = Convert.ToString(value);
        return true;
      }
      if ((0 == _comparer.Compare(key, "views"))) {
        Views = Convert.ToString(value);
        return true;
      }
      // An extra keyword goes only into the side dictionary, as text under the normalized key, and
      // a repeated key overwrites the earlier value. Nothing reaches the base store, so
      // ShouldSerialize and ContainsKey never see it, and the ConnectionString getter reads it
      // from the dictionary instead.
      if (ProviderUndocumentedPropertyList.Contains(key)) {
        if (UndocumentedProperties.ContainsKey(key))
          UndocumentedProperties[key] = Convert.ToString(value);
        else
          UndocumentedProperties.Add(key, Convert.ToString(value));
        return true;
      }
      // Returning false here, also for any "_persist_" key, makes the indexer throw. TryGetValue
      // accepts such keys for reading, but this method does not accept them for writing.
      return false;
    }

    /// <summary>
    /// A shared static pattern matching any run of whitespace; both lookup methods delete every
    /// match in the key, not just leading or trailing blanks.
    /// </summary>
    private static Regex regex = new Regex(@"\s+");
  }
}
