/*
 * Keeps HubSpot provider connection settings in two linked forms: typed private fields behind
 * designer-annotated properties, and string entries in the DbConnectionStringBuilder dictionary
 * keyed by spaced display names such as "Auth Scheme". Each property setter writes its field and
 * then copies the value into the base dictionary through SetValue. The indexer, TryGetValue and
 * TrySetValue strip whitespace and lowercase a name before matching, so any spacing or casing
 * works. Assigned connection strings pass through the CData reader and writer and then the base
 * parser, which lands each pair on TrySetValue. Names in ProviderUndocumentedPropertyList skip the
 * fields and live only in UndocumentedProperties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
namespace System.Data.CData.HubSpot {
/// <summary>
/// A helpful ConnectionStringBuilder for the System.Data.CData.HubSpot ADO.NET Provider.
/// </summary>
[TypeConverter(typeof(HubSpotConnectionStringBuilderPropertySorter))]
[DefaultProperty("AuthScheme")]
public class HubSpotConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder {
  /// <summary>
  /// Typed backing store for the public properties. The base dictionary holds only the string form
  /// of each value, under its spaced display name. Each property setter changes a field and its
  /// entry together, and Remove resets them together. Clear resets the fields to defaults but
  /// leaves the base entries absent, so a default value is readable through the property yet is not
  /// serialized.
  /// </summary>
  private string _APIKey;
  private bool _Archived;
  private string _AuthScheme;
  private bool _AutoCache;
  private string _BrowsableSchemas;
  private string _CacheConnection;
  private string _CacheLocation;
  private bool _CacheMetadata;
  private string _CacheProvider;
  /// <summary>
  /// Int value reset to 600 by Clear and Remove, matching its DefaultValue attribute. TrySetValue
  /// fills it through Convert.ToInt32, so text such as "abc" throws FormatException before this
  /// field changes.
  /// </summary>
  private int _CacheTolerance;
  private string _CallbackURL;
  private string _ColumnSizes;
  private string _CompanyPropertiesFile;
  /// <summary>
  /// Reset to 0 by Clear and Remove. No code in this class reads it to close or dispose anything;
  /// it is only stored and serialized.
  /// </summary>
  private int _ConnectionLifeTime;
  private string _ContactPropertiesFile;
  private string _DealPropertiesFile;
  private bool _ExpandAssociations;
  private string _FirewallPassword;
  private int _FirewallPort;
  private string _FirewallServer;
  private string _FirewallType;
  private string _FirewallUser;
  private string _GenerateSchemaFiles;
  private string _InitiateOAuth;
  private string _Location;
  private string _Logfile;
  private string _LogModules;
  /// <summary>
  /// Reset to -1 by Clear and Remove, the same as its DefaultValue attribute. This class applies no
  /// range check to it.
  /// </summary>
  private int _MaxLogFileCount;
  private string _MaxLogFileSize;
  /// <summary>
  /// Reset to -1 by Clear and Remove. This class stores it only as a setting and does not use it to
  /// count rows.
  /// </summary>
  private int _MaxRows;
  private string _NumberColumnMode;
  private string _OAuthAccessToken;
  private string _OAuthClientId;
  private string _OAuthClientSecret;
  private string _OAuthExpiresIn;
  private string _OAuthOptionalScopes;
  private string _OAuthRefreshToken;
  private string _OAuthRequiredScopes;
  private string _OAuthSettingsLocation;
  private string _OAuthTokenTimestamp;
  private string _OAuthVerifier;
  private bool _Offline;
  /// <summary>
  /// Holds the raw text of the Other setting as one string. This class never splits it into
  /// separate name/value settings.
  /// </summary>
  private string _Other;
  private int _Pagesize;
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
  private string _RTK;
  private string _Schema;
  private string _SSLServerCert;
  private bool _SupportEnhancedSQL;
  private string _Tables;
  private string _TicketPropertiesFile;
  private int _Timeout;
  private bool _UseConnectionPooling;
  private bool _UseDisplayNames;
  private bool _UseDropdownLabels;
  private bool _UseSimpleNames;
  private string _Verbosity;
  private string _Views;
  
  // Constructors
  
  /// <summary>
  /// Initializes a HubSpotConnectionStringBuilder Instance.
  /// </summary>
  public HubSpotConnectionStringBuilder() : this("") {
  }
  
  
  /// <summary>
  /// Cache for the Keys property, built once per instance on first read. Because it is never reset,
  /// Clear does not rebuild it, which is fine since the key list is fixed.
  /// </summary>
  private ReadOnlyCollection<string>  _validKeyWords = null;
  
  /// <summary>
  /// Case-insensitive ordinal comparer used by Remove, ContainsKey, TryGetValue and TrySetValue. In
  /// TryGetValue and TrySetValue the key is already lowercased and stripped of whitespace, so there
  /// it is compared against lowercase literals such as "apikey".
  /// </summary>
  private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;

  /// <summary>
  /// Initializes a HubSpotConnectionStringBuilder Instance from an existing connection string.
  /// </summary>
  public HubSpotConnectionStringBuilder(String connString) {
    // Must run before the assignment below. The fields have no initializers, so without this call
    // AuthScheme would read null instead of "Auto" and CacheTolerance 0 instead of 600. The
    // empty-string path of the ConnectionString setter never touches the fields on its own.
    Clear();
    // The default constructor passes "", which takes the IsNullOrEmpty branch of the setter. A
    // non-empty string is parsed pair by pair into the properties.
    ConnectionString = connString;
  }
  
  // Properties
  
  /// <summary>
  /// Gets or sets the underlying Value for the Connection String.
  /// </summary>
  public string ConnectionString {
    // Rebuilds the string from the current values instead of returning the base text. It walks
    // Keys in their fixed order and includes a key only when the base dictionary holds an entry
    // for it. Values are reconverted with InvariantCulture. Because this property hides the
    // non-virtual base ConnectionString, calls made through a DbConnectionStringBuilder reference
    // reach the base getter and setter instead of this code.
    get { 
      // Accumulates the output. Keys are passed lowercased, and how they are quoted or joined is
      // left to getConnectionString.
      CDataConnectionString connString = new CDataConnectionString();
      // Keys yields the 71 spaced display names, so output order follows that list, not the order
      // the caller supplied.
      foreach (string key in this.Keys) {
        // Lowercasing is enough here because both ShouldSerialize and TryGetValue ignore case. For
        // example "Auth Scheme" becomes "auth scheme", and TryGetValue then strips the space to
        // "authscheme".
        string k = key.ToLowerInvariant();
        object value;
        // ShouldSerialize reports whether the base dictionary holds the key, so values left at
        // their Clear defaults are skipped. TryGetValue always succeeds for these 71 names, and
        // its out value is discarded in favor of this[k] below. Example: if the reader yields the
        // pairs AuthScheme/OAuth and Timeout/30, only "auth scheme" and "timeout" pass this test.
        if (ShouldSerialize(k) && TryGetValue(k, out value)) {
          // The indexer calls TryGetValue again and returns the typed value, for example the boxed
          // int 30 or the bool true. InvariantCulture turns these into "30" and "True" independent
          // of the thread culture.
          connString.setValue(k, this[k] == null ? null : Convert.ToString(this[k],System.Globalization.CultureInfo.InvariantCulture));
        }
      }
      // Appends undocumented names after the documented ones, in list order. Names starting with
      // "_persist_" are not in this list, so they are never emitted here even when
      // UndocumentedProperties holds them.
      foreach (string key in ProviderUndocumentedPropertyList) {
        string k = key.ToLowerInvariant();
        // Only names that received a value through TrySetValue, or were written into
        // UndocumentedProperties directly, are emitted. Their values are already strings, so no
        // conversion is needed.
        if (UndocumentedProperties.ContainsKey(k)) {
          connString.setValue(k, UndocumentedProperties[k]);
        }
      }
      // The result is whatever CDataConnectionString produces from the lowercased keys and
      // converted values gathered above.
      return connString.getConnectionString();
    }
    // Both branches end in the base ConnectionString setter. That setter calls Clear, which
    // reaches this class's override and resets every field and the undocumented dictionary, then
    // assigns each parsed pair through the overridden indexer, which runs TrySetValue.
    set { 
      // A null or empty string skips the CData reader and writer. The base setter then clears the
      // builder, so every property returns to its default and no entries remain.
      if (String.IsNullOrEmpty(value)) {
        base.ConnectionString = value;
      } else {
        // Splits the input with the CData reader so its syntax rules apply before the base parser
        // sees the text.
        CDataConnectionStringReader connString = new CDataConnectionStringReader(value);
        CDataConnectionString sortedString = new CDataConnectionString();
        CDataConnectionStringElement connStringEle;
        // Reads one key/value element at a time until getChunk returns null, which ends the input.
        while ((connStringEle = connString.getChunk()) != null) {
          // Passes each pair on with the key exactly as written, for example "AuthScheme" or "auth
          // scheme". Normalization to a property happens later in TrySetValue.
          sortedString.setValue(connStringEle.Key, connStringEle.Value);
        }
        // The rebuilt text is what the base class parses. A name that neither TrySetValue branch
        // accepts raises the ArgumentException from InvalidKeyword. A value that fails
        // Convert.ToInt32 or Convert.ToBoolean throws its FormatException from the same place.
        base.ConnectionString = sortedString.getConnectionString();
      }
    }
  }
  
  /// <summary>
  /// You need to define your APIKey to use the ADO.NET provider for HubSpot. You find this value in the HubSpot site under My Account and Settings on your Personal Settings page.
  /// </summary>
  [Category("Authentication")]
  [DefaultValue("")]
  [DisplayName("API Key")]
  [Description("Your API key that gives you access to your HubSpot account.")]
  [RefreshProperties(RefreshProperties.All)]
  public string APIKey {
    // Returns the field directly. TryGetValue reaches this getter for any spacing or casing of
    // "API Key", such as "apikey" or "Api Key".
    get {
      return _APIKey;
    }
    set {
      _APIKey = value;
        // Copies the value into the base dictionary under "API Key", the spaced name that Keys
        // lists and Remove matches. Remove("APIKey") without the space is therefore not matched,
        // even though ContainsKey accepts it.
        SetValue("API Key", value);
    }
  }
  
  /// <summary>
  /// To specify whether to get archived or unarchived records you use the Archived property.
  /// </summary>
  [Category("")]
  [DefaultValue(false)]
  [DisplayName("Archived")]
  [Description("Specify whether to get archived or unarchived records.")]
  [RefreshProperties(RefreshProperties.All)]
  public bool Archived {
    // Returns the typed bool. TryGetValue hands it out boxed as a bool, and only the
    // ConnectionString getter turns it into the invariant text "True" or "False".
    get {
      return _Archived;
    }
    set {
      _Archived = value;
        // SetValue stores "True" or "False" under "Archived". The display name has no space, so
        // ContainsKey's two comparisons for it are identical.
        SetValue("Archived", value);
    }
  }
  
  /// <summary>
  /// Use this property to configure the type of authentication to use when connecting to HubSpot.
  /// </summary>
  [Category("Authentication")]
  [DefaultValue("Auto")]
  [TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
  [CandidateValue("Auto,OAuth,Token")]
  [DisplayName("Auth Scheme")]
  [Description("The type of authentication to use when connecting to HubSpot.")]
  [RefreshProperties(RefreshProperties.All)]
  public string AuthScheme {
    // Returns "Auto" after Clear or Remove. This matches the DefaultValue attribute that designers
    // use to decide whether the value is shown as changed.
    get {
      return _AuthScheme;
    }
    set {
      _AuthScheme = value;
        // Stores any string as given. The Auto, OAuth and Token candidate list is checked neither
        // here nor in TrySetValue, so "token" in lower case is kept unchanged. Remove("Auth
        // Scheme") restores "Auto".
        SetValue("Auth Scheme", value);
    }
  }
  
  /// <summary>
  /// Setting AutoCache to True will cause all queries run to automatically cache all results into the database specified specificed by CacheConnection or CacheLocation.
  /// </summary>
  [Category("Caching")]
  [DefaultValue(false)]
  [DisplayName("Auto Cache")]
  [Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
  [RefreshProperties(RefreshProperties.All)]
  public bool AutoCache {
    get {
      return _AutoCache;
    }
    set {
      _AutoCache = value;
        // Stored as "True" or "False" under "Auto Cache". This setter does not read CacheLocation,
        // CacheConnection or CacheProvider, so no combination of these settings is checked when
        // the flag changes.
        SetValue("Auto Cache", value);
    }
  }
  
  /// <summary>
  /// Use this property to restrict the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.
  /// </summary>
  [Category("Schema")]
  [DefaultValue("")]
  [DisplayName("Browsable Schemas")]
  [Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
  [RefreshProperties(RefreshProperties.All)]
  public string BrowsableSchemas {
    get {
      return _BrowsableSchemas;
    }
    set {
      _BrowsableSchemas = value;
        // The comma-separated list is kept as one unparsed string. This class never splits it, so
        // "SchemaA, SchemaB" keeps its spaces and order.
        SetValue("Browsable Schemas", value);
    }
  }
  
  /// <summary>
  /// Used in combination with CacheProvider to set the connection string used by the provider that will cache queried data. This takes precedence over CacheLocation.
  /// </summary>
  [Category("Caching")]
  [DefaultValue("")]
  [DisplayName("Cache Connection")]
  [Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
  [RefreshProperties(RefreshProperties.All)]
  public string CacheConnection {
    get {
      return _CacheConnection;
    }
    set {
      _CacheConnection = value;
        // The value goes to the base indexer as given, even if it contains semicolons or equals
        // signs. The ConnectionString getter passes it on to CDataConnectionString.setValue, which
        // decides any quoting.
        SetValue("Cache Connection", value);
    }
  }
  
  /// <summary>
  /// File cache path whose default keeps the text "%APPDATA%" literally. Neither Clear, Remove nor
  /// this setter expands environment variables.
  /// </summary>
  [Category("Caching")]
  [DefaultValue("%APPDATA%\\CData\\HubSpot Data Provider")]
  [DisplayName("Cache Location")]
  [Description("Specifies the path to the cache when caching to a file.")]
  [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
  [RefreshProperties(RefreshProperties.All)]
  public string CacheLocation {
    get {
      return _CacheLocation;
    }
    set {
      _CacheLocation = value;
        // Stored under "Cache Location". TryGetValue compares whole strings, so "cachelocation"
        // never matches the separate Location property's "location".
        SetValue("Cache Location", value);
    }
  }
  
  /// <summary>
  /// Setting this property to True will create a cache for table metadata.
  /// </summary>
  [Category("Caching")]
  [DefaultValue(false)]
  [DisplayName("Cache Metadata")]
  [Description("This property determines whether or not to cache the table metadata to a file store.")]
  [RefreshProperties(RefreshProperties.All)]
  public bool CacheMetadata {
    get {
      return _CacheMetadata;
    }
    set {
      _CacheMetadata = value;
        // Stored as the text of the bool. TrySetValue feeds values through Convert.ToBoolean,
        // which accepts "true" or "FALSE" in any case but throws FormatException for the string
        // "1" or "yes".
        SetValue("Cache Metadata", value);
    }
  }
  
  /// <summary>
  /// When AutoCache is used, this is the name of the provider that will cache queried data.
  /// </summary>
  [Category("Caching")]
  [DefaultValue("")]
  [DisplayName("Cache Provider")]
  [Description("The name of the provider to be used to cache data.")]
  [RefreshProperties(RefreshProperties.All)]
  public string CacheProvider {
    get {
      return _CacheProvider;
    }
    set {
      _CacheProvider = value;
        // Kept as free text under "Cache Provider". No lookup of the named provider happens in
        // this class.
        SetValue("Cache Provider", value);
    }
  }
  
  /// <summary>
  /// Determines the tolerance for stale data in the cache.
  /// </summary>
  [Category("Caching")]
  [DefaultValue(600)]
  [DisplayName("Cache Tolerance")]
  [Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
  [RefreshProperties(RefreshProperties.All)]
  public int CacheTolerance {
    // Returns the int itself. TryGetValue boxes it, so code reading this["Cache Tolerance"] gets
    // an int, not a string.
    get {
      return _CacheTolerance;
    }
    set {
      _CacheTolerance = value;
        // SetValue converts with the current culture. The ConnectionString getter rereads the int
        // through TryGetValue and converts it with InvariantCulture, so 600 is emitted as "600"
        // whatever text the base entry holds.
        SetValue("Cache Tolerance", value);
    }
  }
  
  /// <summary>
  /// The OAuth callback URL to return to when authenticating. This value must match the callback URL specified in your app settings.
  /// </summary>
  [Category("OAuth")]
  [DefaultValue("")]
  [DisplayName("Callback URL")]
  [Description("The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.")]
  [RefreshProperties(RefreshProperties.All)]
  public string CallbackURL {
    get {
      return _CallbackURL;
    }
    set {
      _CallbackURL = value;
        // Stored verbatim under "Callback URL". The text is not checked as a URL here.
        SetValue("Callback URL", value);
    }
  }
  
  /// <summary>
  /// Allows you to change the default column sizes for the HubSpot Provider
  /// </summary>
  [Category("")]
  [DefaultValue("")]
  [DisplayName("Column Sizes")]
  [Description("A file with a name=value comma separated list of column sizes.")]
  [RefreshProperties(RefreshProperties.All)]
  public string ColumnSizes {
    get {
      return _ColumnSizes;
    }
    set {
      _ColumnSizes = value;
        // The name=value list is held as one string. This class neither reads the file nor parses
        // the pairs.
        SetValue("Column Sizes", value);
    }
  }
  
  /// <summary>
  /// Allows you to specify which properties of the Company object to select from HubSpot.
  /// </summary>
  [Category("")]
  [DefaultValue("")]
  [DisplayName("Company Properties File")]
  [Description("A file with a comma separated list of properties to select from HubSpot for the Companies table.")]
  [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
  [RefreshProperties(RefreshProperties.All)]
  public string CompanyPropertiesFile {
    get {
      return _CompanyPropertiesFile;
    }
    set {
      _CompanyPropertiesFile = value;
        // Only the path text is stored. The FileSelector editor affects designers only, and no
        // file is opened or checked here.
        SetValue("Company Properties File", value);
    }
  }
  
  /// <summary>
  /// Use this property to specify the maximum lifetime of a connection (in seconds) before it is closed. Note that connection pooling must be enabled.
  /// </summary>
  [Category("")]
  [DefaultValue(0)]
  [DisplayName("Connection Life Time")]
  [Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
  [RefreshProperties(RefreshProperties.All)]
  public int ConnectionLifeTime {
    get {
      return _ConnectionLifeTime;
    }
    set {
      _ConnectionLifeTime = value;
        // Stored as text under "Connection Life Time". Negative values are accepted unchanged, and
        // Clear and Remove return it to 0.
        SetValue("Connection Life Time", value);
    }
  }
  
  /// <summary>
  /// Allows you to specify which properties of the Contact object to select from HubSpot.
  /// </summary>
  [Category("")]
  [DefaultValue("")]
  [DisplayName("Contact Properties File")]
  [Description("A file with a comma separated list of properties to select from HubSpot for the Contacts table.")]
  [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
  [RefreshProperties(RefreshProperties.All)]
  public string ContactPropertiesFile {
    get {
      return _ContactPropertiesFile;
    }
    set {
      _ContactPropertiesFile = value;
        // Path text only, stored under "Contact Properties File". The file is not read by this
        // class.
        SetValue("Contact Properties File", value);
    }
  }
  
  /// <summary>
  /// Allows you to specify which properties of the Deal object to select from HubSpot.
  /// </summary>
  [Category("")]
  [DefaultValue("")]
  [DisplayName("Deal Properties File")]
  [Description("A file with a comma separated list of properties to select from HubSpot for the Deals table.")]
  [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
  [RefreshProperties(RefreshProperties.All)]
  public string DealPropertiesFile {
    get {
      return _DealPropertiesFile;
    }
    set {
      _DealPropertiesFile = value;
        // Path text only, stored under "Deal Properties File". The file is not read by this class.
        SetValue("Deal Properties File", value);
    }
  }
  
  /// <summary>
  /// To specify whether to get classes or not a composite expanded object you use the ExpandAssociations property.
  /// </summary>
  [Category("")]
  [DefaultValue(false)]
  [DisplayName("Expand Associations")]
  [Description("Specify whether to expand or not the object Associations tables.")]
  [RefreshProperties(RefreshProperties.All)]
  public bool ExpandAssociations {
    get {
      return _ExpandAssociations;
    }
    set {
      _ExpandAssociations = value;
        // Stored as "True" or "False" under "Expand Associations". TrySetValue accepts a boxed
        // bool or int as well as "true"/"false" text.
        SetValue("Expand Associations", value);
    }
  }
  
  /// <summary>
  /// This property is only applicable when FirewallType is 'TUNNEL' or 'SOCKS5'. In those cases, if FirewallPassword and FirewallUser are provided, they will be sent to the firewall to authenticate the request.
  /// </summary>
  [Category("Firewall")]
  [DefaultValue("")]
  [DisplayName("Firewall Password")]
  [Description("A password used to authenticate to a proxy-based firewall.")]
  [PasswordPropertyText(true)]
  [RefreshProperties(RefreshProperties.All)]
  public string FirewallPassword {
    get {
      return _FirewallPassword;
    }
    set {
      _FirewallPassword = value;
        // PasswordPropertyText only masks the value in property grids. SetValue still stores it in
        // the base dictionary, and the ConnectionString getter emits it like any other documented
        // key.
        SetValue("Firewall Password", value);
    }
  }
  
  /// <summary>
  /// The TCP port the firewall proxy is listening on.
  /// </summary>
  [Category("Firewall")]
  [DefaultValue(0)]
  [DisplayName("Firewall Port")]
  [Description("The TCP port for a proxy-based firewall.")]
  [RefreshProperties(RefreshProperties.All)]
  public int FirewallPort {
    get {
      return _FirewallPort;
    }
    set {
      _FirewallPort = value;
        // No range check, so both 0 (the Clear default) and 70000 are kept. TrySetValue throws
        // OverflowException for text beyond the Int32 range such as "3000000000", leaving the old
        // port in place.
        SetValue("Firewall Port", value);
    }
  }
  
  /// <summary>
  /// You may set this property to specify the IP address or host name of a secondary network security appliance such as an HTTP or SOCKS5 proxy. The appliance may be in addition to or in lieu of a perimeter firewall. You must use FirewallType to specify the firewall/proxy type. Connectivity is provided via a TCP tunnel.
  /// </summary>
  [Category("Firewall")]
  [DefaultValue("")]
  [DisplayName("Firewall Server")]
  [Description("The name or IP address of a proxy-based firewall.")]
  [RefreshProperties(RefreshProperties.All)]
  public string FirewallServer {
    get {
      return _FirewallServer;
    }
    set {
      _FirewallServer = value;
        // Host text stored under "Firewall Server". No lookup or format check is done here.
        SetValue("Firewall Server", value);
    }
  }
  
  /// <summary>
  /// You specify the type of network security appliance or service that is providing security to your network using this property. Use FirewallType together with FirewallServer and FirewallPort for accessing the Internet through a SOCKS firewall or a secure proxy.
  /// </summary>
  [Category("Firewall")]
  [DefaultValue("NONE")]
  [TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
  [CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
  [DisplayName("Firewall Type")]
  [Description("The protocol used by a proxy-based firewall.")]
  [RefreshProperties(RefreshProperties.All)]
  public string FirewallType {
    get {
      return _FirewallType;
    }
    set {
      _FirewallType = value;
        // The NONE, TUNNEL, SOCKS4 and SOCKS5 candidates are offered by the converter in designers
        // but are not enforced, so "socks5" is stored as written. Remove restores "NONE".
        SetValue("Firewall Type", value);
    }
  }
  
  /// <summary>
  /// This property is only applicable when FirewallType is 'TUNNEL' or 'SOCKS5'. In those cases, if FirewallPassword and FirewallUser are provided, they will be sent to the firewall to authenticate the request.
  /// </summary>
  [Category("Firewall")]
  [DefaultValue("")]
  [DisplayName("Firewall User")]
  [Description("The user name to use to authenticate with a proxy-based firewall.")]
  [RefreshProperties(RefreshProperties.All)]
  public string FirewallUser {
    get {
      return _FirewallUser;
    }
    set {
      _FirewallUser = value;
        // Stored under "Firewall User". This class does not pair it with FirewallPassword or
        // FirewallType.
        SetValue("Firewall User", value);
    }
  }
  
  /// <summary>
  /// When schemas are generated, SM files are written to the application user data directory.
  /// </summary>
  [Category("")]
  [DefaultValue("Never")]
  [DisplayName("Generate Schema Files")]
  [Description("Indicates the user preference as to when schemas should be generated and saved.")]
  [TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
  [CandidateValue("Never,OnUse,OnStart,OnCreate")]
  [RefreshProperties(RefreshProperties.All)]
  public string GenerateSchemaFiles {
    get {
      return _GenerateSchemaFiles;
    }
    set {
      _GenerateSchemaFiles = value;
        // Accepts any text despite the Never, OnUse, OnStart and OnCreate candidates. Clear and
        // Remove restore "Never".
        SetValue("Generate Schema Files", value);
    }
  }
  
  /// <summary>
  /// Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.
  /// </summary>
  [Category("OAuth")]
  [DefaultValue("OFF")]
  [DisplayName("Initiate OAuth")]
  [Description("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
  [TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
  [CandidateValue("OFF,GETANDREFRESH,REFRESH")]
  [RefreshProperties(RefreshProperties.All)]
  public string InitiateOAuth {
    get {
      return _InitiateOAuth;
    }
    set {
      _InitiateOAuth = value;
        // Kept as given. The OFF, GETANDREFRESH and REFRESH values come from the candidate list,
        // but mixed-case text such as "GetAndRefresh" is stored unchanged. Remove restores "OFF".
        SetValue("Initiate OAuth", value);
    }
  }
  
  /// <summary>
  /// This property can be used to specify a default location for schema files.
  /// </summary>
  [Category("Schema")]
  [DefaultValue("%APPDATA%\\CData\\HubSpot Data Provider\\Schema")]
  [DisplayName("Location")]
  [Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
  [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
  [RefreshProperties(RefreshProperties.All)]
  public string Location {
    get {
      return _Location;
    }
    set {
      _Location = value;
        // Stored under "Location", a single-word name. TryGetValue reaches it only through exactly
        // "location" after whitespace removal, not through the longer cache or OAuth location
        // names.
        SetValue("Location", value);
    }
  }
  
  /// <summary>
  /// This property can be set to log all communication and internal activity details.
  /// </summary>
  [Category("Logging")]
  [DefaultValue("")]
  [DisplayName("Logfile")]
  [Description("A filepath which designates the name and location of the log file.")]
  [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
  [RefreshProperties(RefreshProperties.All)]
  public string Logfile {
    get {
      return _Logfile;
    }
    set {
      _Logfile = value;
        // Path text stored under "Logfile". This class opens no file.
        SetValue("Logfile", value);
    }
  }
  
  /// <summary>
  /// Set this property to log the communication and internal activity for specified core modules to the log file.
  /// </summary>
  [Category("Logging")]
  [DefaultValue("")]
  [DisplayName("Log Modules")]
  [Description("Core modules to be included in the log file.")]
  [RefreshProperties(RefreshProperties.All)]
  public string LogModules {
    get {
      return _LogModules;
    }
    set {
      _LogModules = value;
        // Module list kept as one string under "Log Modules", with no splitting or validation
        // here.
        SetValue("Log Modules", value);
    }
  }
  
  /// <summary>
  /// This property can be set to cycle through a series of log files each limited by size specified by MaxLogFileSize.
  /// </summary>
  [Category("Logging")]
  [DefaultValue(-1)]
  [DisplayName("Max Log File Count")]
  [Description("A string specifying the maximum file count of log files.")]
  [RefreshProperties(RefreshProperties.All)]
  public int MaxLogFileCount {
    get {
      return _MaxLogFileCount;
    }
    set {
      _MaxLogFileCount = value;
        // Stored under "Max Log File Count". Clear and Remove restore -1, the DefaultValue.
        SetValue("Max Log File Count", value);
    }
  }
  
  /// <summary>
  /// This property will only take affect if MaxLogFileCount is set to anything above -1.
  /// </summary>
  [Category("Logging")]
  [DefaultValue("100MB")]
  [DisplayName("Max Log File Size")]
  [Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
  [RefreshProperties(RefreshProperties.All)]
  public string MaxLogFileSize {
    get {
      return _MaxLogFileSize;
    }
    set {
      _MaxLogFileSize = value;
        // The size is a string such as the default "100MB". This class never parses it into a
        // number, so any text is accepted.
        SetValue("Max Log File Size", value);
    }
  }
  
  /// <summary>
  /// Property for limiting the number of returned results. Unlike limits in SQL statements, this one will not affect any aggregations on the server, leading to misrepresented data. This is a property to be used at design time to increase the performance and limit unnecessary data calls.
  /// </summary>
  [Category("")]
  [DefaultValue(-1)]
  [DisplayName("Max Rows")]
  [Description("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
  [RefreshProperties(RefreshProperties.All)]
  public int MaxRows {
    get {
      return _MaxRows;
    }
    set {
      _MaxRows = value;
        // Stored under "Max Rows". Clear and Remove restore -1, and any int, including 0, is kept
        // as given.
        SetValue("Max Rows", value);
    }
  }
  
  /// <summary>
  /// Property to define to handle columns understood to be numbers in the schema. Allowed Values are DOUBLE, DECIMAL, STRING
  /// </summary>
  [Category("")]
  [DefaultValue("DECIMAL")]
  [DisplayName("Number Column Mode")]
  [Description("Specifies how to handle detected number columns.")]
  [TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
  [CandidateValue("DOUBLE,DECIMAL,STRING")]
  [RefreshProperties(RefreshProperties.All)]
  public string NumberColumnMode {
    get {
      return _NumberColumnMode;
    }
    set {
      _NumberColumnMode = value;
        // DOUBLE, DECIMAL and STRING are offered as candidates, but the setter stores any text.
        // Remove restores "DECIMAL".
        SetValue("Number Column Mode", value);
    }
  }
  
  /// <summary>
  /// Backing dictionary for names from ProviderUndocumentedPropertyList and for read-only
  /// "_persist_" names. Keys arrive lowercased with whitespace removed, so the default
  /// case-sensitive comparer still matches lookups made after the same normalization.
  /// </summary>
  private Dictionary<String, String> _undocumentedProperties;

  /// <summary>
  /// Created on first access and set back to null by Clear, so a read after Clear yields a fresh
  /// empty dictionary. It is internal, so code elsewhere in the assembly can read or fill it
  /// directly.
  /// </summary>
  internal Dictionary<String, String> UndocumentedProperties {
    get {
      if (_undocumentedProperties == null) {
        _undocumentedProperties = new Dictionary<string, string>();
      }
      return _undocumentedProperties;
    }
  }
  
  /// <summary>
  /// Per-instance cache of the default list, null until ProviderUndocumentedPropertyList is first
  /// read.
  /// </summary>
  private List<string> _providerUndocumentedPropertyList;
  
  /// <summary>
  /// Fills the cache from GetDefaultUndocumentedPropertyList on first use. TryGetValue, TrySetValue
  /// and the ConnectionString getter all go through here, and List.Contains compares ordinally, so
  /// only the lowercase, space-free forms match.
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
  /// Builds a new list on every call. All entries are lowercase without spaces, the form
  /// TryGetValue and TrySetValue produce, so "Connect Timeout" normalizes to "connecttimeout" and
  /// matches. The list order is the order in which the ConnectionString getter appends these names.
  /// </summary>
  static List<string> GetDefaultUndocumentedPropertyList() {
    return new List<string>() {
      
      "aggregateformat"
      
      
      
      , "allowloadlocalinfile"
      
      
      
      , "allowlocalinfile"
      
      
      
      , "allownormalizebitasbool"
      
      
      
      , "allowreadonlycolumnsinupdate"
      
      
      
      , "batchsize"
      
      
      
      , "booleanasbit"
      
      
      
      , "booleancolumnsize"
      
      
      
      , "cachecommandtimeout"
      
      
      
      , "cachedriver"
      
      
      
      , "cacheoptions"
      
      
      
      , "cacheschema"
      
      
      
      , "cachestatusconnection"
      
      
      
      , "cachestatusprovider"
      
      
      
      , "cachetransactionsize"
      
      
      
      , "charset"
      
      
      
      , "checkpromptmode"
      
      
      
      , "class"
      
      
      
      , "clientculture"
      
      
      
      , "connectonopen"
      
      
      
      , "connecttimeout"
      
      
      
      , "contentbidiformatstr"
      
      
      
      , "convertdatetimetogmt"
      
      
      
      , "culture"
      
      
      
      , "database"
      
      
      
      , "datestringformat"
      
      
      
      , "datetimestringformat"
      
      
      
      , "dbtable"
      
      
      
      , "defaultcolumnsize"
      
      
      
      , "defaultdecimalprecision"
      
      
      
      , "defaultdecimalscale"
      
      
      
      , "defaultdomain"
      
      
      
      , "defaulttimestampscale"
      
      
      
      , "directquerylimit"
      
      
      
      , "disabletelemetry"
      
      
      
      , "driver"
      
      
      
      , "emptydatevalue"
      
      
      
      , "enabledscripttypes"
      
      
      
      , "enableforeignkeydetection"
      
      
      
      , "enableloosecriteriaevaluation"
      
      
      
      , "enablemultipesyncs"
      
      
      
      , "enablepowerbicriteriamodifier"
      
      
      
      , "encalgo"
      
      
      
      , "enciv"
      
      
      
      , "enckey"
      
      
      
      , "enckeylen"
      
      
      
      , "excludeembeddedschemas"
      
      
      
      , "executestoredprocforschema"
      
      
      
      , "fetchsize"
      
      
      
      , "formsubmissionmode"
      
      
      
      , "hideconnectionstringinlog"
      
      
      
      , "hideproperties"
      
      
      
      , "ignoretypeerrors"
      
      
      
      , "ignoretypes"
      
      
      
      , "includecustomtables"
      
      
      
      , "includedualtable"
      
      
      
      , "includesynonyms"
      
      
      
      , "invariantdecimalstring"
      
      
      
      , "jar"
      
      
      
      , "jdbcdriverclassname"
      
      
      
      , "jdbcurl"
      
      
      
      , "limitkeysize"
      
      
      
      , "logprefix"
      
      
      
      , "mapbiginttovarchar"
      
      
      
      , "maptoint"
      
      
      
      , "maptolongvarchar"
      
      
      
      , "maptowvarchar"
      
      
      
      , "maximumcolumnsize"
      
      
      
      , "maxkeycolumnsize"
      
      
      
      , "maxprecision"
      
      
      
      , "maxthreads"
      
      
      
      , "maxurllength"
      
      
      
      , "metadatabidiformatstr"
      
      
      
      , "minimumdatetime"
      
      
      
      , "oauthencryptkey"
      
      
      
      , "odadriverclass"
      
      
      
      , "odajndiname"
      
      
      
      , "odapassword"
      
      
      
      , "odapropertyconfigid"
      
      
      
      , "odaurl"
      
      
      
      , "odauser"
      
      
      
      , "oemkey"
      
      
      
      , "password"
      
      
      
      , "pli"
      
      
      
      , "preferreddateformats"
      
      
      
      , "preloaddatalocation"
      
      
      
      , "prompt"
      
      
      
      , "providerpermissions"
      
      
      
      , "pwd"
      
      
      
      , "query"
      
      
      
      , "querycache"
      
      
      
      , "remarksreporting"
      
      
      
      , "replaceinvaliddateswithnull"
      
      
      
      , "replaceinvalidtypeswithnull"
      
      
      
      , "replicateignoredeletederrors"
      
      
      
      , "replicateinterval"
      
      
      
      , "replicatestartdate"
      
      
      
      , "reportmetadataexceptions"
      
      
      
      , "retrystatuscodes"
      
      
      
      , "returncatalog"
      
      
      
      , "returnschema"
      
      
      
      , "returnviewsastables"
      
      
      
      , "schemacacheduration"
      
      
      
      , "scope"
      
      
      
      , "selectmethod"
      
      
      
      , "setbigstringtryclob"
      
      
      
      , "showlistmemberships"
      
      
      
      , "sslcert"
      
      
      
      , "supportaccesslinkedmode"
      
      
      
      , "supportnativedatatype"
      
      
      
      , "supportscatalogsintabledefinitions"
      
      
      
      , "supportsschemasintabledefinitions"
      
      
      
      , "testconnectionservice"
      
      
      
      , "throwskeynotfound"
      
      
      
      , "timestringformat"
      
      
      
      , "transactionasbatch"
      
      
      
      , "uid"
      
      
      
      , "uppercaseidentifiers"
      
      
      
      , "url"
      
      
      
      , "usecacheinaccesslinkedmode"
      
      
      
      , "useinternalsecurityapi"
      
      
      
      , "user"
      
      
      
      , "userdefinedviews"
      
      
      
      , "username"
      
      
      
      , "userviewsschemaname"
      
      
      
      , "validatestoredprocedureparameters"
      
    };
  }
  
  /// <summary>
  /// The access token for connecting using OAuth.
  /// </summary>
  [MyBrowsable]
  [Category("OAuth")]
  [DefaultValue("")]
  [DisplayName("OAuth Access Token")]
  [Description("The access token for connecting using OAuth.")]
  [RefreshProperties(RefreshProperties.All)]
  public string OAuthAccessToken {
    // Returns the stored token text, which is empty after Clear.
    get {
      return _OAuthAccessToken;
    }
    set {
      _OAuthAccessToken = value;
        // Stored under "OAuth Access Token" and emitted by the ConnectionString getter whenever
        // the base entry exists.
        SetValue("OAuth Access Token", value);
    }
  }
  
  /// <summary>
  /// Set this to the client id of your OAuth app that you created for your application. If you do not specify an OAuth client id and OAuth client secret, Embedded OAuth is used.
  /// </summary>
  [Category("OAuth")]
  [DefaultValue("")]
  [DisplayName("OAuth Client Id")]
  [Description("The client ID assigned when you register your application with an OAuth authorization server.")]
  [RefreshProperties(RefreshProperties.All)]
  public string OAuthClientId {
    get {
      return _OAuthClientId;
    }
    set {
      _OAuthClientId = value;
        // Stored under "OAuth Client Id". This class does not compare it with OAuthClientSecret.
        SetValue("OAuth Client Id", value);
    }
  }
  
  /// <summary>
  /// Set this to the client secret that you generated in your OAuth app that you created for your application. If you do not specify an OAuth client id and OAuth client secret, Embedded OAuth is used.
  /// </summary>
  [Category("OAuth")]
  [DefaultValue("")]
  [DisplayName("OAuth Client Secret")]
  [Description("The client secret assigned when you register your application with an OAuth authorization server.")]
  [RefreshProperties(RefreshProperties.All)]
  public string OAuthClientSecret {
    get {
      return _OAuthClientSecret;
    }
    set {
      _OAuthClientSecret = value;
        // Stored under "OAuth Client Secret" like any other string setting. Clear and Remove reset
        // it to "".
        SetValue("OAuth Client Secret", value);
    }
  }
  
  /// <summary>
  /// The number of seconds the OAuth AccessToken is valid for.
  /// </summary>
  [Category("OAuth")]
  [DefaultValue("")]
  [DisplayName("OAuth Expires In")]
  [Description("The lifetime in seconds of the OAuth AccessToken.")]
  [RefreshProperties(RefreshProperties.All)]
  public string OAuthExpiresIn {
    get {
      return _OAuthExpiresIn;
    }
    set {
      _OAuthExpiresIn = value;
        // The seconds count is a string, not an int, so TrySetValue uses Convert.ToString and
        // accepts any text, including "".
        SetValue("OAuth Expires In", value);
    }
  }
  
  /// <summary>
  /// Use this field to indicate whether you allow access to the data in your HubSpot site.
  /// </summary>
  [DefaultValue("content social automation files forms timeline e-commerce business-intelligence integration-sync tickets sales-email-read crm.objects.custom.read crm.schemas.custom.read crm.objects.feedback_submissions.read crm.schemas.deals.read crm.objects.owners.read crm.objects.contacts.write crm.objects.companies.write crm.lists.write crm.objects.companies.read crm.lists.read crm.objects.deals.read crm.schemas.contacts.read crm.objects.deals.write crm.schemas.companies.read")]
  [DisplayName("OAuth Optional Scopes")]
  [Description("A comma-separated set of optional scopes that give you permissions to your HubSpot account.")]
  [RefreshProperties(RefreshProperties.All)]
  [Category("Authentication")]
  public string OAuthOptionalScopes {
    get {
      return _OAuthOptionalScopes;
    }
    set {
      _OAuthOptionalScopes = value;
        // The default set by Clear and Remove is separated by spaces. The setter stores whatever
        // separator the caller uses and does not split or merge with the required scopes.
        SetValue("OAuth Optional Scopes", value);
    }
  }
  
  /// <summary>
  /// The OAuth refresh token for the corresponding OAuth access token.
  /// </summary>
  [Category("OAuth")]
  [DefaultValue("")]
  [DisplayName("OAuth Refresh Token")]
  [Description("The OAuth refresh token for the corresponding OAuth access token.")]
  [RefreshProperties(RefreshProperties.All)]
  public string OAuthRefreshToken {
    get {
      return _OAuthRefreshToken;
    }
    set {
      _OAuthRefreshToken = value;
        // Stored under "OAuth Refresh Token". No refresh happens in this class.
        SetValue("OAuth Refresh Token", value);
    }
  }
  
  /// <summary>
  /// Set this to a comma-separated set of permissions that your client app needs access to. These permissions must also be available on your OAuth application.
  /// </summary>
  [Category("Authentication")]
  [DefaultValue("crm.lists.read crm.lists.write crm.objects.companies.read crm.objects.companies.write crm.objects.contacts.read crm.objects.contacts.write crm.objects.deals.read crm.objects.deals.write crm.objects.owners.read crm.schemas.deals.read crm.schemas.deals.write crm.schemas.companies.read crm.schemas.companies.write crm.schemas.contacts.read crm.schemas.contacts.write")]
  [DisplayName("OAuth Required Scopes")]
  [Description("A comma-separated set of permissions that your Hubspot app needs access to.")]
  [RefreshProperties(RefreshProperties.All)]
  public string OAuthRequiredScopes {
    get {
      return _OAuthRequiredScopes;
    }
    set {
      _OAuthRequiredScopes = value;
        // The default restored by Clear and Remove is space-separated. The setter keeps the
        // caller's text unchanged.
        SetValue("OAuth Required Scopes", value);
    }
  }
  
  /// <summary>
  /// This property can be used to save OAuth values when InitiateOAuth is set to GETANDREFRESH or REFRESH. For Desktop applications, this occurs automatically. For Web applications, you should update the value of this property for each request.
  /// </summary>
  [Category("OAuth")]
  [DefaultValue("%APPDATA%\\CData\\HubSpot Data Provider\\OAuthSettings.txt")]
  [DisplayName("OAuth Settings Location")]
  [Description("The location of the settings file where OAuth values are saved when InitiateOAuth is set to GETANDREFRESH or REFRESH. Alternatively, this can be held in memory by specifying a value starting with memory://.")]
  [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
  [RefreshProperties(RefreshProperties.All)]
  public string OAuthSettingsLocation {
    get {
      return _OAuthSettingsLocation;
    }
    set {
      _OAuthSettingsLocation = value;
        SetValue("OAuth Settings Location", value);
    }
  }
  
  /// <summary>
  /// The timestamp in Unix epoch milliseconds when the current Access Token was created, or blank if the Access Token has never been refreshed.
  /// </summary>
  [Category("OAuth")]
  [DefaultValue("")]
  [DisplayName("OAuth Token Timestamp")]
  [Description("The Unix epoch timestamp in milliseconds when the current Access Token was created.")]
  [RefreshProperties(RefreshProperties.All)]
  public string OAuthTokenTimestamp {
    get {
      return _OAuthTokenTimestamp;
    }
    set {
      _OAuthTokenTimestamp = value;
        // Epoch milliseconds held as text with no numeric conversion, so an empty string (the
        // Clear default) is a valid value.
        SetValue("OAuth Token Timestamp", value);
    }
  }
  
  /// <summary>
  /// The verifier code returned from the OAuth authorization URL.
  /// </summary>
  [Category("OAuth")]
  [DefaultValue("")]
  [DisplayName("OAuth Verifier")]
  [Description("The verifier code returned from the OAuth authorization URL.")]
  [RefreshProperties(RefreshProperties.All)]
  public string OAuthVerifier {
    get {
      return _OAuthVerifier;
    }
    set {
      _OAuthVerifier = value;
        // Stored under "OAuth Verifier". It is reset to "" by Clear and Remove.
        SetValue("OAuth Verifier", value);
    }
  }
  
  /// <summary>
  /// This property determines whether or not to force the provider to only get data from the local cache.
  /// </summary>
  [Category("Caching")]
  [DefaultValue(false)]
  [DisplayName("Offline")]
  [Description("Use offline mode to get the data from the cache instead of the live source.")]
  [RefreshProperties(RefreshProperties.All)]
  public bool Offline {
    get {
      return _Offline;
    }
    set {
      _Offline = value;
        // Stored as "True" or "False" under "Offline". Assigning the boxed int 1 through the
        // indexer sets true, while the string "1" throws FormatException in Convert.ToBoolean.
        SetValue("Offline", value);
    }
  }
  
  /// <summary>
  /// This property contains hidden properties that are used for specific cases.
  /// </summary>
  [Category("")]
  [DefaultValue("")]
  [DisplayName("Other")]
  [Description("These hidden properties are used only in specific use cases.")]
  [RefreshProperties(RefreshProperties.All)]
  public string Other {
    get {
      return _Other;
    }
    set {
      _Other = value;
        // The whole value is one string under "Other". Its contents are never parsed into separate
        // settings by this class.
        SetValue("Other", value);
    }
  }
  
  /// <summary>
  /// This property will get the specified amount of results per page in the API responses. This does not affect any syntax you specify in querying the data. The default setting is 100.
  /// </summary>
  [Category("")]
  [DefaultValue(100)]
  [DisplayName("Pagesize")]
  [Description("The maximum number of results to return per page from HubSpot.")]
  [RefreshProperties(RefreshProperties.All)]
  public int Pagesize {
    get {
      return _Pagesize;
    }
    set {
      _Pagesize = value;
        // The display name is a single word, so "Pagesize", "PageSize" and "page size" all reach
        // this property through TryGetValue. Remove accepts only "Pagesize" in any case, because
        // it does not strip spaces.
        SetValue("Pagesize", value);
    }
  }
  
  /// <summary>
  /// The allowed idle time for a connection before it is closed.
  /// </summary>
  [Category("")]
  [DefaultValue(60)]
  [DisplayName("Pool Idle Timeout")]
  [Description("The allowed idle time for a connection before it is closed.")]
  [RefreshProperties(RefreshProperties.All)]
  public int PoolIdleTimeout {
    get {
      return _PoolIdleTimeout;
    }
    set {
      _PoolIdleTimeout = value;
        // Stored under "Pool Idle Timeout". It is reset to 60 by Clear and Remove.
        SetValue("Pool Idle Timeout", value);
    }
  }
  
  /// <summary>
  /// The maximum connections in the pool.
  /// </summary>
  [Category("")]
  [DefaultValue(100)]
  [DisplayName("Pool Max Size")]
  [Description("The maximum connections in the pool.")]
  [RefreshProperties(RefreshProperties.All)]
  public int PoolMaxSize {
    get {
      return _PoolMaxSize;
    }
    set {
      _PoolMaxSize = value;
        // No cross-check against PoolMinSize, so a maximum of 0 with a minimum of 1 is stored as
        // is.
        SetValue("Pool Max Size", value);
    }
  }
  
  /// <summary>
  /// The minimum number of connections in the pool.
  /// </summary>
  [Category("")]
  [DefaultValue(1)]
  [DisplayName("Pool Min Size")]
  [Description("The minimum number of connections in the pool.")]
  [RefreshProperties(RefreshProperties.All)]
  public int PoolMinSize {
    get {
      return _PoolMinSize;
    }
    set {
      _PoolMinSize = value;
        // Stored under "Pool Min Size". It is reset to 1 by Clear and Remove.
        SetValue("Pool Min Size", value);
    }
  }
  
  /// <summary>
  /// The max seconds to wait for an available connection..
  /// </summary>
  [Category("")]
  [DefaultValue(60)]
  [DisplayName("Pool Wait Time")]
  [Description("The max seconds to wait for an available connection.")]
  [RefreshProperties(RefreshProperties.All)]
  public int PoolWaitTime {
    get {
      return _PoolWaitTime;
    }
    set {
      _PoolWaitTime = value;
        // Stored under "Pool Wait Time". It is reset to 60 by Clear and Remove.
        SetValue("Pool Wait Time", value);
    }
  }
  
  /// <summary>
  /// Proxy authentication type. Clear and Remove restore "BASIC", matching DefaultValue, and the
  /// candidate list guides designers only.
  /// </summary>
  [Category("Proxy")]
  [DefaultValue("BASIC")]
  [DisplayName("Proxy Auth Scheme")]
  [Description("The authentication type to use to authenticate to the ProxyServer proxy.")]
  [TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
  [CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM,PROPRIETARY")]
  [RefreshProperties(RefreshProperties.All)]
  public string ProxyAuthScheme {
    get {
      return _ProxyAuthScheme;
    }
    set {
      _ProxyAuthScheme = value;
        // Any text is stored under "Proxy Auth Scheme". For example "ntlm" stays lowercase.
        SetValue("Proxy Auth Scheme", value);
    }
  }
  
  /// <summary>
  /// This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.
  /// </summary>
  [Category("Proxy")]
  [DefaultValue(true)]
  [DisplayName("Proxy Auto Detect")]
  [Description("This indicates whether to use the system proxy settings or not. This takes precedence over other proxy settings, so you'll need to set ProxyAutoDetect to FALSE in order use custom proxy settings.")]
  [RefreshProperties(RefreshProperties.All)]
  public bool ProxyAutoDetect {
    get {
      return _ProxyAutoDetect;
    }
    set {
      _ProxyAutoDetect = value;
        // Clear and Remove restore true, so removing "Proxy Auto Detect" turns detection back on
        // rather than off.
        SetValue("Proxy Auto Detect", value);
    }
  }
  
  /// <summary>
  /// This is a semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer . If AuthScheme is set to NTLM or NEGOTIATE, ProxyExceptions must be set to avoid authenticating against the proxy machine when accessing the host machine.
  /// </summary>
  [Category("Proxy")]
  [DefaultValue("")]
  [DisplayName("Proxy Exceptions")]
  [Description("A semicolon separated list of destination hostnames or IPs that are exempt from connecting through the ProxyServer .")]
  [RefreshProperties(RefreshProperties.All)]
  public string ProxyExceptions {
    get {
      return _ProxyExceptions;
    }
    set {
      _ProxyExceptions = value;
        // The semicolon-separated list is held as one string. Its semicolons reach
        // CDataConnectionString.setValue in the getter, which handles any quoting.
        SetValue("Proxy Exceptions", value);
    }
  }
  
  /// <summary>
  /// This is a password to be used to authenticate to the ProxyServer proxy using Basic, Digest, NTLM, or Negotiate authentication.
  /// </summary>
  [Category("Proxy")]
  [DefaultValue("")]
  [DisplayName("Proxy Password")]
  [Description("A password to be used to authenticate to the ProxyServer proxy.")]
  [PasswordPropertyText(true)]
  [RefreshProperties(RefreshProperties.All)]
  public string ProxyPassword {
    get {
      return _ProxyPassword;
    }
    set {
      _ProxyPassword = value;
        // PasswordPropertyText only masks the value in designers. The text is stored and
        // serialized like the other keys.
        SetValue("Proxy Password", value);
    }
  }
  
  /// <summary>
  /// This is the TCP port the ProxyServer proxy is running on.
  /// </summary>
  [Category("Proxy")]
  [DefaultValue(80)]
  [DisplayName("Proxy Port")]
  [Description("The TCP port the ProxyServer proxy is running on.")]
  [RefreshProperties(RefreshProperties.All)]
  public int ProxyPort {
    get {
      return _ProxyPort;
    }
    set {
      _ProxyPort = value;
        // Reset to 80 by Clear and Remove. No range check is made on assignment.
        SetValue("Proxy Port", value);
    }
  }
  
  /// <summary>
  /// This is the IP address or host name of an HTTP proxy to route HTTP traffic through. It also may be the IP address or host name of a SOCKS server to route SOCKS traffic through. To configure the CData Connector to use a proxy server, set ProxyAutoDetect to false and don't set ProxyServer to empty string.
  /// </summary>
  [Category("Proxy")]
  [DefaultValue("")]
  [DisplayName("Proxy Server")]
  [Description("The hostname or IP address of a proxy to route HTTP traffic through.")]
  [RefreshProperties(RefreshProperties.All)]
  public string ProxyServer {
    get {
      return _ProxyServer;
    }
    set {
      _ProxyServer = value;
        // Host text stored under "Proxy Server". It is not checked against ProxyAutoDetect here.
        SetValue("Proxy Server", value);
    }
  }
  
  /// <summary>
  /// This determines when an SSL tunnel is used to connect through the proxy. The default setting - 'AUTO' - will set up a SSL tunnel only if the CData Connector is also using an SSL connection. If set to 'ALWAYS' or 'TUNNEL', the CData Connector will always use a tunnel. 'NEVER' disables the use of tunnels unless required by an underlying SOCKS4 or SOCKS5 proxy.
  /// </summary>
  [Category("Proxy")]
  [DefaultValue("AUTO")]
  [DisplayName("Proxy SSL Type")]
  [Description("The SSL type to use when connecting to the ProxyServer proxy.")]
  [TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
  [CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
  [RefreshProperties(RefreshProperties.All)]
  public string ProxySSLType {
    get {
      return _ProxySSLType;
    }
    set {
      _ProxySSLType = value;
        // AUTO, ALWAYS, NEVER and TUNNEL are candidates only. Any text is stored, and Remove
        // restores "AUTO".
        SetValue("Proxy SSL Type", value);
    }
  }
  
  /// <summary>
  /// This appears to be the UserId to be used to authenticate to the ProxyServer proxy when using Basic, Digest, NLTM, or Negotiate authentication. For NTLM, this should be in the form DomainName\UserName. For Negotiate, this should be in the form of a Kerberos: UPN ('LDAP/host.domain.com', 'host/host.domain.com') or NTLM/SAM ('DOMAIN/user' or 'user@DOMAIN') name.
  /// </summary>
  [Category("Proxy")]
  [DefaultValue("")]
  [DisplayName("Proxy User")]
  [Description("A user name to be used to authenticate to the ProxyServer proxy.")]
  [RefreshProperties(RefreshProperties.All)]
  public string ProxyUser {
    get {
      return _ProxyUser;
    }
    set {
      _ProxyUser = value;
        // Stored under "Proxy User". No format such as DomainName\UserName is checked by this
        // class.
        SetValue("Proxy User", value);
    }
  }
  
  /// <summary>
  /// Indicates whether Pseudo columns should be treated as columns.
  /// </summary>
  [Category("")]
  [DefaultValue("")]
  [DisplayName("Pseudo Columns")]
  [Description("This property indicates whether or not to include pseudo columns as columns to the table.")]
  [RefreshProperties(RefreshProperties.All)]
  public string PseudoColumns {
    get {
      return _PseudoColumns;
    }
    set {
      _PseudoColumns = value;
        // Kept as one string under "Pseudo Columns", with no parsing here.
        SetValue("Pseudo Columns", value);
    }
  }
  
  /// <summary>
  /// You may enforce read-only access to HubSpot from the provider by setting this property to True .
  /// </summary>
  [Category("")]
  [DefaultValue(false)]
  [DisplayName("Readonly")]
  [Description("You can use this property to enforce read-only access to HubSpot from the provider.")]
  [RefreshProperties(RefreshProperties.All)]
  public bool Readonly {
    get {
      return _Readonly;
    }
    set {
      _Readonly = value;
        // A stored flag only. This class does not block any setter when it is true, including
        // setters of other properties.
        SetValue("Readonly", value);
    }
  }
  
  /// <summary>
  /// The runtime key used for licensing
  /// </summary>
  [Category("")]
  [DefaultValue("")]
  [DisplayName("RTK")]
  [Description("The runtime key used for licensing.")]
  [RefreshProperties(RefreshProperties.All)]
  public string RTK {
    get {
      // Copies the field into a local and returns it unchanged. No transformation is applied.
      string value = _RTK;
      return value;
    }
    set {
      _RTK = value;
        // Stored under "RTK". TryGetValue reaches it through "rtk", and Remove through "RTK" in
        // any case.
        SetValue("RTK", value);
    }
  }
  
  /// <summary>
  /// The schema used for this connection. If left blank, the 'HUBSPOT' schema will be used as default. Specify 'HUBSPOTV3' for the new API.
  /// </summary>
  [Category("Authentication")]
  [TypeConverter(typeof(HubSpotConnectionStringBuilderConverter))]
  [MyBrowsable]
  [DefaultValue("HubSpot")]
  [DisplayName("Schema")]
  [Description("Specify the HubSpot API version to use. HUBSPOTV3 is the new API.")]
  [CandidateValue("HubSpot,HubSpotV3")]
  [RefreshProperties(RefreshProperties.All)]
  public string Schema {
    get {
      return _Schema;
    }
    set {
      _Schema = value;
        // HubSpot and HubSpotV3 are candidates, but any text is kept. Clear and Remove restore
        // "HubSpot".
        SetValue("Schema", value);
    }
  }
  
  /// <summary>
  /// This property enables you to force the provider to accept a specific SSL certificate. All other certificates are rejected. Used in conjunction with UseES for secure connections.
  /// </summary>
  [Category("SSL")]
  [DefaultValue("")]
  [DisplayName("SSL Server Cert")]
  [Description("The certificate to be accepted from the server when connecting using TLS/SSL.")]
  [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
  [RefreshProperties(RefreshProperties.All)]
  public string SSLServerCert {
    get {
      return _SSLServerCert;
    }
    set {
      _SSLServerCert = value;
        // The multiline editor lets designers enter several lines, and SetValue passes line breaks
        // on as part of the string.
        SetValue("SSL Server Cert", value);
    }
  }
  
  /// <summary>
  /// This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.
  /// </summary>
  [Category("")]
  [DefaultValue(true)]
  [DisplayName("Support Enhanced SQL")]
  [Description("This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing.")]
  [RefreshProperties(RefreshProperties.All)]
  public bool SupportEnhancedSQL {
    get {
      return _SupportEnhancedSQL;
    }
    set {
      _SupportEnhancedSQL = value;
        // Clear and Remove restore true, matching DefaultValue, so removing the key re-enables the
        // setting.
        SetValue("Support Enhanced SQL", value);
    }
  }
  
  /// <summary>
  /// Use this property to restrict the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.
  /// </summary>
  [Category("Schema")]
  [DefaultValue("")]
  [DisplayName("Tables")]
  [Description("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC.")]
  [RefreshProperties(RefreshProperties.All)]
  public string Tables {
    get {
      return _Tables;
    }
    set {
      _Tables = value;
        // Comma-separated text kept unsplit under "Tables".
        SetValue("Tables", value);
    }
  }
  
  /// <summary>
  /// Allows you to specify which properties of the Ticket object to select from HubSpot.
  /// </summary>
  [Category("")]
  [DefaultValue("")]
  [DisplayName("Ticket Properties File")]
  [Description("A file with a comma separated list of properties to select from HubSpot for the Tickets table.")]
  [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
  [RefreshProperties(RefreshProperties.All)]
  public string TicketPropertiesFile {
    get {
      return _TicketPropertiesFile;
    }
    set {
      _TicketPropertiesFile = value;
        // Path text only, stored under "Ticket Properties File". No file access happens here.
        SetValue("Ticket Properties File", value);
    }
  }
  
  /// <summary>
  /// The value is in seconds until the timeout error is thrown, canceling the operation.
  /// </summary>
  [Category("")]
  [DefaultValue(60)]
  [DisplayName("Timeout")]
  [Description("The value in seconds until the timeout error is thrown, canceling the operation.")]
  [RefreshProperties(RefreshProperties.All)]
  public int Timeout {
    get {
      return _Timeout;
    }
    set {
      _Timeout = value;
        // TryGetValue matches "timeout" as a whole string, so the undocumented "connecttimeout"
        // and "cachecommandtimeout" stay separate names in UndocumentedProperties.
        SetValue("Timeout", value);
    }
  }
  
  /// <summary>
  /// This property enables connection pooling.
  /// </summary>
  [Category("")]
  [DefaultValue(false)]
  [DisplayName("Use Connection Pooling")]
  [Description("This property enables connection pooling.")]
  [RefreshProperties(RefreshProperties.All)]
  public bool UseConnectionPooling {
    get {
      return _UseConnectionPooling;
    }
    set {
      _UseConnectionPooling = value;
        // Stored as "True" or "False". The pool-size and pool-time settings are kept whether this
        // is on or off.
        SetValue("Use Connection Pooling", value);
    }
  }
  
  /// <summary>
  /// The provider will use the display names for tables and columns if they are availibe via the meta data otherwise it will default to the api name.
  /// </summary>
  [Category("")]
  [DefaultValue(true)]
  [DisplayName("Use Display Names")]
  [Description("Boolean determining if the display names for the tables and columns should be used instead of the API names.")]
  [RefreshProperties(RefreshProperties.All)]
  public bool UseDisplayNames {
    get {
      return _UseDisplayNames;
    }
    set {
      _UseDisplayNames = value;
        // Clear and Remove restore true, the same as the DefaultValue attribute.
        SetValue("Use Display Names", value);
    }
  }
  
  /// <summary>
  /// The provider will use the dropdown label to present enum values with labels if these are availible via the meta data otherwise it will default raw enum values.
  /// </summary>
  [Category("")]
  [DefaultValue(true)]
  [DisplayName("Use Dropdown Labels")]
  [Description("Boolean determining if dropdown labels should be used instead of internal values for enums.")]
  [RefreshProperties(RefreshProperties.All)]
  public bool UseDropdownLabels {
    get {
      return _UseDropdownLabels;
    }
    set {
      _UseDropdownLabels = value;
        // Clear and Remove restore true, the same as the DefaultValue attribute.
        SetValue("Use Dropdown Labels", value);
    }
  }
  
  /// <summary>
  /// This property forces the provider to use name-lookups for API Names and Display Names.
  /// </summary>
  [Category("")]
  [DefaultValue(false)]
  [DisplayName("Use Simple Names")]
  [Description("Boolean determining if simple names should be used for tables and columns.")]
  [RefreshProperties(RefreshProperties.All)]
  public bool UseSimpleNames {
    get {
      return _UseSimpleNames;
    }
    set {
      _UseSimpleNames = value;
        // Stored as "True" or "False". It is reset to false by Clear and Remove.
        SetValue("Use Simple Names", value);
    }
  }
  
  /// <summary>
  /// The verbosity level that determines the amount of detail included in the log file.
  /// </summary>
  [Category("Logging")]
  [DefaultValue("1")]
  [DisplayName("Verbosity")]
  [Description("The verbosity level that determines the amount of detail included in the log file.")]
  [RefreshProperties(RefreshProperties.All)]
  public string Verbosity {
    get {
      return _Verbosity;
    }
    set {
      _Verbosity = value;
        // The level is a string with default "1". TrySetValue uses Convert.ToString, so the int 3
        // passed to the indexer becomes "3".
        SetValue("Verbosity", value);
    }
  }
  
  /// <summary>
  /// Use this property to restrict the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.
  /// </summary>
  [Category("Schema")]
  [DefaultValue("")]
  [DisplayName("Views")]
  [Description("Restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC.")]
  [RefreshProperties(RefreshProperties.All)]
  public string Views {
    get {
      return _Views;
    }
    set {
      _Views = value;
        // Comma-separated text kept unsplit under "Views".
        SetValue("Views", value);
    }
  }
  
  /// <summary>
  /// Gets or sets the value associated with the specified key.
  /// </summary>
  public override object this[string key] {
    // Unlike TryGetValue, an unknown name throws instead of returning false. The value comes back
    // typed, for example a bool for "Offline" or null for an undocumented name never set.
    get {
      object value = null;
      // TryGetValue strips whitespace and ignores case, so this["use simple names"] and
      // this["USESIMPLENAMES"] read the same property.
      if (TryGetValue(key, out value)) {
        return value;
      } else {
        // InvalidKeyword only builds the exception, so the throw happens here.
        throw InvalidKeyword(key);
      }
    }
    // Routes through TrySetValue, which converts the object to the property's type. The base
    // ConnectionString setter also assigns each parsed pair through this setter.
    set {
      // A name that is neither documented nor in the undocumented list is rejected, and nothing is
      // stored.
      if (!TrySetValue(key, value)) {
        throw InvalidKeyword(key);
      }
    }
  }
  
  /// <summary>
  /// Clears the contents of the System.Data.Common.DbConnectionStringBuilder instance.
  /// </summary>
  public override void Clear() {
    // base.Clear empties the dictionary, and the fields below are set directly without SetValue.
    // The dictionary therefore stays empty, and ConnectionString omits these defaults until a
    // setter writes them. The base ConnectionString setter also calls this override before
    // assigning new pairs.
    base.Clear();
          // Each default here must agree with the property's DefaultValue attribute and with the
          // value Remove restores. Otherwise designers, Remove and a freshly built instance would
          // disagree.
          _APIKey = "";
        _Archived = false;
        _AuthScheme = "Auto";
        _AutoCache = false;
        _BrowsableSchemas = "";
        _CacheConnection = "";
        // The "%APPDATA%" text is stored literally. Nothing in this class expands it.
        _CacheLocation = "%APPDATA%\\CData\\HubSpot Data Provider";
        _CacheMetadata = false;
        _CacheProvider = "";
        _CacheTolerance = 600;
        _CallbackURL = "";
        _ColumnSizes = "";
        _CompanyPropertiesFile = "";
        _ConnectionLifeTime = 0;
        _ContactPropertiesFile = "";
        _DealPropertiesFile = "";
        _ExpandAssociations = false;
        _FirewallPassword = "";
        _FirewallPort = 0;
        _FirewallServer = "";
        _FirewallType = "NONE";
        _FirewallUser = "";
        _GenerateSchemaFiles = "Never";
        _InitiateOAuth = "OFF";
        _Location = "%APPDATA%\\CData\\HubSpot Data Provider\\Schema";
        _Logfile = "";
        _LogModules = "";
        // -1 matches the DefaultValue of MaxLogFileCount, and MaxRows below uses the same.
        _MaxLogFileCount = -1;
        _MaxLogFileSize = "100MB";
        _MaxRows = -1;
        _NumberColumnMode = "DECIMAL";
          // OAuth values start empty except the scope lists and the settings file path.
          _OAuthAccessToken = "";
        _OAuthClientId = "";
        _OAuthClientSecret = "";
        _OAuthExpiresIn = "";
        // The scope lists are space-separated defaults identical to their DefaultValue attributes
        // and to the text Remove restores.
        _OAuthOptionalScopes = "content social automation files forms timeline e-commerce business-intelligence integration-sync tickets sales-email-read crm.objects.custom.read crm.schemas.custom.read crm.objects.feedback_submissions.read crm.schemas.deals.read crm.objects.owners.read crm.objects.contacts.write crm.objects.companies.write crm.lists.write crm.objects.companies.read crm.lists.read crm.objects.deals.read crm.schemas.contacts.read crm.objects.deals.write crm.schemas.companies.read";
        _OAuthRefreshToken = "";
        _OAuthRequiredScopes = "crm.lists.read crm.lists.write crm.objects.companies.read crm.objects.companies.write crm.objects.contacts.read crm.objects.contacts.write crm.objects.deals.read crm.objects.deals.write crm.objects.owners.read crm.schemas.deals.read crm.schemas.deals.write crm.schemas.companies.read crm.schemas.companies.write crm.schemas.contacts.read crm.schemas.contacts.write";
        _OAuthSettingsLocation = "%APPDATA%\\CData\\HubSpot Data Provider\\OAuthSettings.txt";
        _OAuthTokenTimestamp = "";
        _OAuthVerifier = "";
        _Offline = false;
        _Other = "";
        // Pool and paging defaults mirror their DefaultValue attributes: 100, 60, 100, 1 and 60.
        _Pagesize = 100;
        _PoolIdleTimeout = 60;
        _PoolMaxSize = 100;
        _PoolMinSize = 1;
        _PoolWaitTime = 60;
        _ProxyAuthScheme = "BASIC";
        // The only proxy setting whose default is a true flag. Remove restores true as well.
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
        // Restores "HubSpot", the first candidate listed for Schema.
        _Schema = "HubSpot";
        _SSLServerCert = "";
        _SupportEnhancedSQL = true;
        _Tables = "";
        _TicketPropertiesFile = "";
        _Timeout = 60;
        _UseConnectionPooling = false;
        _UseDisplayNames = true;
        _UseDropdownLabels = true;
        _UseSimpleNames = false;
        _Verbosity = "1";
        _Views = "";
  
    // Discards all undocumented values. The next UndocumentedProperties read creates an empty
    // dictionary, so a new connection string keeps none of the old extra names.
    _undocumentedProperties = null;
  
  }
  
  
  /// <summary>
  /// Gets an System.Collections.ICollection that contains the keys in the System.Data.Common.DbConnectionStringBuilder.
  /// </summary>
  public override ICollection Keys {
    // Returns only the 71 documented display names, never undocumented ones. The ConnectionString
    // getter walks this list, so its order fixes the order of the emitted keys.
    get {
      // Built once and cached in _validKeyWords. Later calls return the same read-only instance.
      if (_validKeyWords == null) {
        List<String> keys = new List<String>();
        // Spaced display names, the same form SetValue uses as base dictionary keys.
        // ShouldSerialize in the ConnectionString getter therefore finds the stored entries.
        keys.Add("API Key");
        keys.Add("Archived");
        keys.Add("Auth Scheme");
        keys.Add("Auto Cache");
        keys.Add("Browsable Schemas");
        keys.Add("Cache Connection");
        keys.Add("Cache Location");
        keys.Add("Cache Metadata");
        keys.Add("Cache Provider");
        keys.Add("Cache Tolerance");
        keys.Add("Callback URL");
        keys.Add("Column Sizes");
        keys.Add("Company Properties File");
        keys.Add("Connection Life Time");
        keys.Add("Contact Properties File");
        keys.Add("Deal Properties File");
        keys.Add("Expand Associations");
        keys.Add("Firewall Password");
        keys.Add("Firewall Port");
        keys.Add("Firewall Server");
        keys.Add("Firewall Type");
        keys.Add("Firewall User");
        keys.Add("Generate Schema Files");
        keys.Add("Initiate OAuth");
        keys.Add("Location");
        keys.Add("Logfile");
        keys.Add("Log Modules");
        keys.Add("Max Log File Count");
        keys.Add("Max Log File Size");
        keys.Add("Max Rows");
        keys.Add("Number Column Mode");
        keys.Add("OAuth Access Token");
        keys.Add("OAuth Client Id");
        keys.Add("OAuth Client Secret");
        keys.Add("OAuth Expires In");
        keys.Add("OAuth Optional Scopes");
        keys.Add("OAuth Refresh Token");
        keys.Add("OAuth Required Scopes");
        keys.Add("OAuth Settings Location");
        keys.Add("OAuth Token Timestamp");
        keys.Add("OAuth Verifier");
        keys.Add("Offline");
        keys.Add("Other");
        keys.Add("Pagesize");
        keys.Add("Pool Idle Timeout");
        keys.Add("Pool Max Size");
        keys.Add("Pool Min Size");
        keys.Add("Pool Wait Time");
        keys.Add("Proxy Auth Scheme");
        keys.Add("Proxy Auto Detect");
        keys.Add("Proxy Exceptions");
        keys.Add("Proxy Password");
        keys.Add("Proxy Port");
        keys.Add("Proxy Server");
        keys.Add("Proxy SSL Type");
        keys.Add("Proxy User");
        keys.Add("Pseudo Columns");
        keys.Add("Readonly");
        keys.Add("RTK");
        keys.Add("Schema");
        keys.Add("SSL Server Cert");
        keys.Add("Support Enhanced SQL");
        keys.Add("Tables");
        keys.Add("Ticket Properties File");
        keys.Add("Timeout");
        keys.Add("Use Connection Pooling");
        keys.Add("Use Display Names");
        keys.Add("Use Dropdown Labels");
        keys.Add("Use Simple Names");
        keys.Add("Verbosity");
        keys.Add("Views");
        
        // Wraps an array copy, so callers cannot add or remove keys through the returned
        // collection.
        _validKeyWords = new ReadOnlyCollection<string>(keys.ToArray());
      }
      return _validKeyWords;
    }
  }
  
  /// <summary>
  /// Removes the entry with the specified key from the HubSpotConnectionStringBuilder instance.
  /// </summary>
  /// <param name="key">The key of the key/value pair to be removed from the connection string in this HubSpotConnectionStringBuilder.</param>
  /// <returns>true if the key existed within the connection string and was removed; false if the key did not exist.</returns>
  public override bool Remove(string key) {
    // Matches only the spaced display name, in any case. The field resets only when base.Remove
    // finds an entry. If a name matches but no entry exists, the chain continues and ends in
    // false. Example: after Timeout = 30, Remove("timeout") removes the entry and sets _Timeout
    // back to 60. A null key matches nothing and returns false.
    if (0 == _comparer.Compare(key, "API Key") && base.Remove(key)) {
          // Resets the field to the same value Clear uses, so the property reads its default once
          // the entry is gone.
          _APIKey = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Archived") && base.Remove(key)) {
          _Archived = false;
      return true;
    } else if (0 == _comparer.Compare(key, "Auth Scheme") && base.Remove(key)) {
          _AuthScheme = "Auto";
      return true;
    } else if (0 == _comparer.Compare(key, "Auto Cache") && base.Remove(key)) {
          _AutoCache = false;
      return true;
    } else if (0 == _comparer.Compare(key, "Browsable Schemas") && base.Remove(key)) {
          _BrowsableSchemas = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Cache Connection") && base.Remove(key)) {
          _CacheConnection = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Cache Location") && base.Remove(key)) {
          // Restores the literal "%APPDATA%" path, identical to Clear.
          _CacheLocation = "%APPDATA%\\CData\\HubSpot Data Provider";
      return true;
    } else if (0 == _comparer.Compare(key, "Cache Metadata") && base.Remove(key)) {
          _CacheMetadata = false;
      return true;
    } else if (0 == _comparer.Compare(key, "Cache Provider") && base.Remove(key)) {
          _CacheProvider = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Cache Tolerance") && base.Remove(key)) {
          _CacheTolerance = 600;
      return true;
    } else if (0 == _comparer.Compare(key, "Callback URL") && base.Remove(key)) {
          _CallbackURL = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Column Sizes") && base.Remove(key)) {
          _ColumnSizes = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Company Properties File") && base.Remove(key)) {
          _CompanyPropertiesFile = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Connection Life Time") && base.Remove(key)) {
          _ConnectionLifeTime = 0;
      return true;
    } else if (0 == _comparer.Compare(key, "Contact Properties File") && base.Remove(key)) {
          _ContactPropertiesFile = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Deal Properties File") && base.Remove(key)) {
          _DealPropertiesFile = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Expand Associations") && base.Remove(key)) {
          _ExpandAssociations = false;
      return true;
    } else if (0 == _comparer.Compare(key, "Firewall Password") && base.Remove(key)) {
          _FirewallPassword = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Firewall Port") && base.Remove(key)) {
          _FirewallPort = 0;
      return true;
    } else if (0 == _comparer.Compare(key, "Firewall Server") && base.Remove(key)) {
          _FirewallServer = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Firewall Type") && base.Remove(key)) {
          _FirewallType = "NONE";
      return true;
    } else if (0 == _comparer.Compare(key, "Firewall User") && base.Remove(key)) {
          _FirewallUser = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Generate Schema Files") && base.Remove(key)) {
          _GenerateSchemaFiles = "Never";
      return true;
    } else if (0 == _comparer.Compare(key, "Initiate OAuth") && base.Remove(key)) {
          _InitiateOAuth = "OFF";
      return true;
    } else if (0 == _comparer.Compare(key, "Location") && base.Remove(key)) {
          _Location = "%APPDATA%\\CData\\HubSpot Data Provider\\Schema";
      return true;
    } else if (0 == _comparer.Compare(key, "Logfile") && base.Remove(key)) {
          _Logfile = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Log Modules") && base.Remove(key)) {
          _LogModules = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Max Log File Count") && base.Remove(key)) {
          _MaxLogFileCount = -1;
      return true;
    } else if (0 == _comparer.Compare(key, "Max Log File Size") && base.Remove(key)) {
          _MaxLogFileSize = "100MB";
      return true;
    } else if (0 == _comparer.Compare(key, "Max Rows") && base.Remove(key)) {
          _MaxRows = -1;
      return true;
    } else if (0 == _comparer.Compare(key, "Number Column Mode") && base.Remove(key)) {
          _NumberColumnMode = "DECIMAL";
      return true;
    } else if (0 == _comparer.Compare(key, "OAuth Access Token") && base.Remove(key)) {
          _OAuthAccessToken = "";
      return true;
    } else if (0 == _comparer.Compare(key, "OAuth Client Id") && base.Remove(key)) {
          _OAuthClientId = "";
      return true;
    } else if (0 == _comparer.Compare(key, "OAuth Client Secret") && base.Remove(key)) {
          _OAuthClientSecret = "";
      return true;
    } else if (0 == _comparer.Compare(key, "OAuth Expires In") && base.Remove(key)) {
          _OAuthExpiresIn = "";
      return true;
    } else if (0 == _comparer.Compare(key, "OAuth Optional Scopes") && base.Remove(key)) {
          // Restores the same space-separated default as Clear and the DefaultValue attribute.
          _OAuthOptionalScopes = "content social automation files forms timeline e-commerce business-intelligence integration-sync tickets sales-email-read crm.objects.custom.read crm.schemas.custom.read crm.objects.feedback_submissions.read crm.schemas.deals.read crm.objects.owners.read crm.objects.contacts.write crm.objects.companies.write crm.lists.write crm.objects.companies.read crm.lists.read crm.objects.deals.read crm.schemas.contacts.read crm.objects.deals.write crm.schemas.companies.read";
      return true;
    } else if (0 == _comparer.Compare(key, "OAuth Refresh Token") && base.Remove(key)) {
          _OAuthRefreshToken = "";
      return true;
    } else if (0 == _comparer.Compare(key, "OAuth Required Scopes") && base.Remove(key)) {
          _OAuthRequiredScopes = "crm.lists.read crm.lists.write crm.objects.companies.read crm.objects.companies.write crm.objects.contacts.read crm.objects.contacts.write crm.objects.deals.read crm.objects.deals.write crm.objects.owners.read crm.schemas.deals.read crm.schemas.deals.write crm.schemas.companies.read crm.schemas.companies.write crm.schemas.contacts.read crm.schemas.contacts.write";
      return true;
    } else if (0 == _comparer.Compare(key, "OAuth Settings Location") && base.Remove(key)) {
          _OAuthSettingsLocation = "%APPDATA%\\CData\\HubSpot Data Provider\\OAuthSettings.txt";
      return true;
    } else if (0 == _comparer.Compare(key, "OAuth Token Timestamp") && base.Remove(key)) {
          _OAuthTokenTimestamp = "";
      return true;
    } else if (0 == _comparer.Compare(key, "OAuth Verifier") && base.Remove(key)) {
          _OAuthVerifier = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Offline") && base.Remove(key)) {
          _Offline = false;
      return true;
    } else if (0 == _comparer.Compare(key, "Other") && base.Remove(key)) {
          _Other = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Pagesize") && base.Remove(key)) {
          _Pagesize = 100;
      return true;
    } else if (0 == _comparer.Compare(key, "Pool Idle Timeout") && base.Remove(key)) {
          _PoolIdleTimeout = 60;
      return true;
    } else if (0 == _comparer.Compare(key, "Pool Max Size") && base.Remove(key)) {
          _PoolMaxSize = 100;
      return true;
    } else if (0 == _comparer.Compare(key, "Pool Min Size") && base.Remove(key)) {
          _PoolMinSize = 1;
      return true;
    } else if (0 == _comparer.Compare(key, "Pool Wait Time") && base.Remove(key)) {
          _PoolWaitTime = 60;
      return true;
    } else if (0 == _comparer.Compare(key, "Proxy Auth Scheme") && base.Remove(key)) {
          _ProxyAuthScheme = "BASIC";
      return true;
    } else if (0 == _comparer.Compare(key, "Proxy Auto Detect") && base.Remove(key)) {
          // Restores true, matching ProxyAutoDetect's default.
          _ProxyAutoDetect = true;
      return true;
    } else if (0 == _comparer.Compare(key, "Proxy Exceptions") && base.Remove(key)) {
          _ProxyExceptions = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Proxy Password") && base.Remove(key)) {
          _ProxyPassword = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Proxy Port") && base.Remove(key)) {
          _ProxyPort = 80;
      return true;
    } else if (0 == _comparer.Compare(key, "Proxy Server") && base.Remove(key)) {
          _ProxyServer = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Proxy SSL Type") && base.Remove(key)) {
          _ProxySSLType = "AUTO";
      return true;
    } else if (0 == _comparer.Compare(key, "Proxy User") && base.Remove(key)) {
          _ProxyUser = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Pseudo Columns") && base.Remove(key)) {
          _PseudoColumns = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Readonly") && base.Remove(key)) {
          _Readonly = false;
      return true;
    } else if (0 == _comparer.Compare(key, "RTK") && base.Remove(key)) {
          _RTK = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Schema") && base.Remove(key)) {
          _Schema = "HubSpot";
      return true;
    } else if (0 == _comparer.Compare(key, "SSL Server Cert") && base.Remove(key)) {
          _SSLServerCert = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Support Enhanced SQL") && base.Remove(key)) {
          _SupportEnhancedSQL = true;
      return true;
    } else if (0 == _comparer.Compare(key, "Tables") && base.Remove(key)) {
          _Tables = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Ticket Properties File") && base.Remove(key)) {
          _TicketPropertiesFile = "";
      return true;
    } else if (0 == _comparer.Compare(key, "Timeout") && base.Remove(key)) {
          _Timeout = 60;
      return true;
    } else if (0 == _comparer.Compare(key, "Use Connection Pooling") && base.Remove(key)) {
          _UseConnectionPooling = false;
      return true;
    } else if (0 == _comparer.Compare(key, "Use Display Names") && base.Remove(key)) {
          _UseDisplayNames = true;
      return true;
    } else if (0 == _comparer.Compare(key, "Use Dropdown Labels") && base.Remove(key)) {
          _UseDropdownLabels = true;
      return true;
    } else if (0 == _comparer.Compare(key, "Use Simple Names") && base.Remove(key)) {
          _UseSimpleNames = false;
      return true;
    } else if (0 == _comparer.Compare(key, "Verbosity") && base.Remove(key)) {
          _Verbosity = "1";
      return true;
    } else if (0 == _comparer.Compare(key, "Views") && base.Remove(key)) {
          _Views = "";
      return true;
    } else {
      // Also reached for undocumented names and "_persist_" names. Those live in
      // UndocumentedProperties, not the base dictionary, and this method leaves that dictionary
      // unchanged.
      return false;
    }
  }
  
  /// <summary>
  /// Determines whether the HubSpotConnectionStringBuilder contains a specific key.
  /// </summary>
  /// <param name="keyword">The key to locate in the HubSpotConnectionStringBuilder.</param>
  /// <returns>true if the HubSpotConnectionStringBuilder contains an entry with the specified key; otherwise false.</returns>
  public override bool ContainsKey(string keyword) {
    // Reports whether a name is a supported keyword, not whether it holds a value, so
    // ContainsKey("Timeout") is true even right after Clear. Both the compact form "APIKey" and
    // the spaced form "API Key" are accepted in any case. Extra whitespace is not stripped, so
    // "Auth  Scheme" with two spaces falls through to the base check.
    if (0 == _comparer.Compare(keyword, "APIKey") || 0 == _comparer.Compare(keyword, "API Key")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "Archived") || 0 == _comparer.Compare(keyword, "Archived")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "AuthScheme") || 0 == _comparer.Compare(keyword, "Auth Scheme")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "AutoCache") || 0 == _comparer.Compare(keyword, "Auto Cache")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "BrowsableSchemas") || 0 == _comparer.Compare(keyword, "Browsable Schemas")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "CacheConnection") || 0 == _comparer.Compare(keyword, "Cache Connection")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "CacheLocation") || 0 == _comparer.Compare(keyword, "Cache Location")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "CacheMetadata") || 0 == _comparer.Compare(keyword, "Cache Metadata")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "CacheProvider") || 0 == _comparer.Compare(keyword, "Cache Provider")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "CacheTolerance") || 0 == _comparer.Compare(keyword, "Cache Tolerance")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "CallbackURL") || 0 == _comparer.Compare(keyword, "Callback URL")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "ColumnSizes") || 0 == _comparer.Compare(keyword, "Column Sizes")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "CompanyPropertiesFile") || 0 == _comparer.Compare(keyword, "Company Properties File")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "ConnectionLifeTime") || 0 == _comparer.Compare(keyword, "Connection Life Time")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "ContactPropertiesFile") || 0 == _comparer.Compare(keyword, "Contact Properties File")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "DealPropertiesFile") || 0 == _comparer.Compare(keyword, "Deal Properties File")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "ExpandAssociations") || 0 == _comparer.Compare(keyword, "Expand Associations")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "FirewallPassword") || 0 == _comparer.Compare(keyword, "Firewall Password")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "FirewallPort") || 0 == _comparer.Compare(keyword, "Firewall Port")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "FirewallServer") || 0 == _comparer.Compare(keyword, "Firewall Server")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "FirewallType") || 0 == _comparer.Compare(keyword, "Firewall Type")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "FirewallUser") || 0 == _comparer.Compare(keyword, "Firewall User")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "GenerateSchemaFiles") || 0 == _comparer.Compare(keyword, "Generate Schema Files")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "InitiateOAuth") || 0 == _comparer.Compare(keyword, "Initiate OAuth")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "Location") || 0 == _comparer.Compare(keyword, "Location")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "Logfile") || 0 == _comparer.Compare(keyword, "Logfile")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "LogModules") || 0 == _comparer.Compare(keyword, "Log Modules")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "MaxLogFileCount") || 0 == _comparer.Compare(keyword, "Max Log File Count")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "MaxLogFileSize") || 0 == _comparer.Compare(keyword, "Max Log File Size")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "MaxRows") || 0 == _comparer.Compare(keyword, "Max Rows")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "NumberColumnMode") || 0 == _comparer.Compare(keyword, "Number Column Mode")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "OAuthAccessToken") || 0 == _comparer.Compare(keyword, "OAuth Access Token")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "OAuthClientId") || 0 == _comparer.Compare(keyword, "OAuth Client Id")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "OAuthClientSecret") || 0 == _comparer.Compare(keyword, "OAuth Client Secret")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "OAuthExpiresIn") || 0 == _comparer.Compare(keyword, "OAuth Expires In")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "OAuthOptionalScopes") || 0 == _comparer.Compare(keyword, "OAuth Optional Scopes")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "OAuthRefreshToken") || 0 == _comparer.Compare(keyword, "OAuth Refresh Token")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "OAuthRequiredScopes") || 0 == _comparer.Compare(keyword, "OAuth Required Scopes")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "OAuthSettingsLocation") || 0 == _comparer.Compare(keyword, "OAuth Settings Location")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "OAuthTokenTimestamp") || 0 == _comparer.Compare(keyword, "OAuth Token Timestamp")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "OAuthVerifier") || 0 == _comparer.Compare(keyword, "OAuth Verifier")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "Offline") || 0 == _comparer.Compare(keyword, "Offline")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "Other") || 0 == _comparer.Compare(keyword, "Other")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "Pagesize") || 0 == _comparer.Compare(keyword, "Pagesize")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "PoolIdleTimeout") || 0 == _comparer.Compare(keyword, "Pool Idle Timeout")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "PoolMaxSize") || 0 == _comparer.Compare(keyword, "Pool Max Size")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "PoolMinSize") || 0 == _comparer.Compare(keyword, "Pool Min Size")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "PoolWaitTime") || 0 == _comparer.Compare(keyword, "Pool Wait Time")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "ProxyAuthScheme") || 0 == _comparer.Compare(keyword, "Proxy Auth Scheme")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "ProxyAutoDetect") || 0 == _comparer.Compare(keyword, "Proxy Auto Detect")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "ProxyExceptions") || 0 == _comparer.Compare(keyword, "Proxy Exceptions")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "ProxyPassword") || 0 == _comparer.Compare(keyword, "Proxy Password")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "ProxyPort") || 0 == _comparer.Compare(keyword, "Proxy Port")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "ProxyServer") || 0 == _comparer.Compare(keyword, "Proxy Server")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "ProxySSLType") || 0 == _comparer.Compare(keyword, "Proxy SSL Type")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "ProxyUser") || 0 == _comparer.Compare(keyword, "Proxy User")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "PseudoColumns") || 0 == _comparer.Compare(keyword, "Pseudo Columns")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "Readonly") || 0 == _comparer.Compare(keyword, "Readonly")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "RTK") || 0 == _comparer.Compare(keyword, "RTK")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "Schema") || 0 == _comparer.Compare(keyword, "Schema")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "SSLServerCert") || 0 == _comparer.Compare(keyword, "SSL Server Cert")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "SupportEnhancedSQL") || 0 == _comparer.Compare(keyword, "Support Enhanced SQL")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "Tables") || 0 == _comparer.Compare(keyword, "Tables")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "TicketPropertiesFile") || 0 == _comparer.Compare(keyword, "Ticket Properties File")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "Timeout") || 0 == _comparer.Compare(keyword, "Timeout")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "UseConnectionPooling") || 0 == _comparer.Compare(keyword, "Use Connection Pooling")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "UseDisplayNames") || 0 == _comparer.Compare(keyword, "Use Display Names")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "UseDropdownLabels") || 0 == _comparer.Compare(keyword, "Use Dropdown Labels")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "UseSimpleNames") || 0 == _comparer.Compare(keyword, "Use Simple Names")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "Verbosity") || 0 == _comparer.Compare(keyword, "Verbosity")) {
      return true;
    } else if (0 == _comparer.Compare(keyword, "Views") || 0 == _comparer.Compare(keyword, "Views")) {
      return true;
    } else {
      // Only stored base entries answer here. TrySetValue never writes undocumented names into the
      // base dictionary, so a stored undocumented value still reports false. The base method
      // throws ArgumentNullException for a null keyword.
      return base.ContainsKey(keyword);
    }
  }
  /// <summary>
  /// Matches any run of whitespace. TryGetValue and TrySetValue delete these runs, so "Proxy SSL
  /// Type" becomes "ProxySSLType" and then "proxyssltype" after lowercasing. The instance is static
  /// and shared by all builders.
  /// </summary>
  static Regex regex = new Regex("\\s+");
  /// <summary>
  /// Builds but does not throw the exception, so callers control where the throw happens. The
  /// message text comes from CDataHubSpotSeralizer.Serialize given the template and keyword.
  /// </summary>
  private Exception InvalidKeyword(string keyword) {
    return new ArgumentException(CDataHubSpotSeralizer.Serialize("Keyword not supported: '{0}'",keyword));
  }
  /// <summary>
  /// Writes the string form of a property value into the base dictionary under its spaced display
  /// name. Every property setter calls this after updating its field, which keeps ShouldSerialize
  /// and the ConnectionString getter in step with the typed values.
  /// </summary>
  private void SetValue(string key, object value) {
    // Convert.ToString uses the current culture here, unlike the invariant conversion in the
    // ConnectionString getter. A null value reaches the base indexer as null rather than as "".
    base[key] = (value == null ? null : Convert.ToString(value));
  }
  /// <summary>
  /// Retrieves a value corresponding to the supplied key from this HubSpotConnectionStringBuilder.
  /// </summary>
  /// <param name="key">The key of the item to retrieve.</param>
  /// <param name="value">The value corresponding to the key.</param>
  /// <returns>true if keyword was found within the connection string, false otherwise.</returns>
  public override bool TryGetValue(string key, out object value) {
    // Normalizes first, so any spacing or casing of a name works. For example "Cache Tolerance"
    // becomes "cachetolerance" and returns the boxed int 600 after Clear. A null key makes
    // Regex.Replace throw ArgumentNullException.
    key = regex.Replace(key, string.Empty).ToLowerInvariant();
    // Ensures the out value is null on the false path and for undocumented names without a stored
    // value.
    value = null;
    // Documented names are tested before the undocumented list. A name in both would therefore
    // always resolve to the typed property.
    if (0 == _comparer.Compare(key, "apikey")) {
      // Each branch returns the property value typed and boxed, not the base dictionary string.
      // Callers get a bool, int or string depending on the property.
      value = APIKey;
      return true;
    } else if (0 == _comparer.Compare(key, "archived")) {
      value = Archived;
      return true;
    } else if (0 == _comparer.Compare(key, "authscheme")) {
      value = AuthScheme;
      return true;
    } else if (0 == _comparer.Compare(key, "autocache")) {
      value = AutoCache;
      return true;
    } else if (0 == _comparer.Compare(key, "browsableschemas")) {
      value = BrowsableSchemas;
      return true;
    } else if (0 == _comparer.Compare(key, "cacheconnection")) {
      value = CacheConnection;
      return true;
    } else if (0 == _comparer.Compare(key, "cachelocation")) {
      value = CacheLocation;
      return true;
    } else if (0 == _comparer.Compare(key, "cachemetadata")) {
      value = CacheMetadata;
      return true;
    } else if (0 == _comparer.Compare(key, "cacheprovider")) {
      value = CacheProvider;
      return true;
    } else if (0 == _comparer.Compare(key, "cachetolerance")) {
      value = CacheTolerance;
      return true;
    } else if (0 == _comparer.Compare(key, "callbackurl")) {
      value = CallbackURL;
      return true;
    } else if (0 == _comparer.Compare(key, "columnsizes")) {
      value = ColumnSizes;
      return true;
    } else if (0 == _comparer.Compare(key, "companypropertiesfile")) {
      value = CompanyPropertiesFile;
      return true;
    } else if (0 == _comparer.Compare(key, "connectionlifetime")) {
      value = ConnectionLifeTime;
      return true;
    } else if (0 == _comparer.Compare(key, "contactpropertiesfile")) {
      value = ContactPropertiesFile;
      return true;
    } else if (0 == _comparer.Compare(key, "dealpropertiesfile")) {
      value = DealPropertiesFile;
      return true;
    } else if (0 == _comparer.Compare(key, "expandassociations")) {
      value = ExpandAssociations;
      return true;
    } else if (0 == _comparer.Compare(key, "firewallpassword")) {
      value = FirewallPassword;
      return true;
    } else if (0 == _comparer.Compare(key, "firewallport")) {
      value = FirewallPort;
      return true;
    } else if (0 == _comparer.Compare(key, "firewallserver")) {
      value = FirewallServer;
      return true;
    } else if (0 == _comparer.Compare(key, "firewalltype")) {
      value = FirewallType;
      return true;
    } else if (0 == _comparer.Compare(key, "firewalluser")) {
      value = FirewallUser;
      return true;
    } else if (0 == _comparer.Compare(key, "generateschemafiles")) {
      value = GenerateSchemaFiles;
      return true;
    } else if (0 == _comparer.Compare(key, "initiateoauth")) {
      value = InitiateOAuth;
      return true;
    } else if (0 == _comparer.Compare(key, "location")) {
      value = Location;
      return true;
    } else if (0 == _comparer.Compare(key, "logfile")) {
      value = Logfile;
      return true;
    } else if (0 == _comparer.Compare(key, "logmodules")) {
      value = LogModules;
      return true;
    } else if (0 == _comparer.Compare(key, "maxlogfilecount")) {
      value = MaxLogFileCount;
      return true;
    } else if (0 == _comparer.Compare(key, "maxlogfilesize")) {
      value = MaxLogFileSize;
      return true;
    } else if (0 == _comparer.Compare(key, "maxrows")) {
      value = MaxRows;
      return true;
    } else if (0 == _comparer.Compare(key, "numbercolumnmode")) {
      value = NumberColumnMode;
      return true;
    } else if (0 == _comparer.Compare(key, "oauthaccesstoken")) {
      value = OAuthAccessToken;
      return true;
    } else if (0 == _comparer.Compare(key, "oauthclientid")) {
      value = OAuthClientId;
      return true;
    } else if (0 == _comparer.Compare(key, "oauthclientsecret")) {
      value = OAuthClientSecret;
      return true;
    } else if (0 == _comparer.Compare(key, "oauthexpiresin")) {
      value = OAuthExpiresIn;
      return true;
    } else if (0 == _comparer.Compare(key, "oauthoptionalscopes")) {
      value = OAuthOptionalScopes;
      return true;
    } else if (0 == _comparer.Compare(key, "oauthrefreshtoken")) {
      value = OAuthRefreshToken;
      return true;
    } else if (0 == _comparer.Compare(key, "oauthrequiredscopes")) {
      value = OAuthRequiredScopes;
      return true;
    } else if (0 == _comparer.Compare(key, "oauthsettingslocation")) {
      value = OAuthSettingsLocation;
      return true;
    } else if (0 == _comparer.Compare(key, "oauthtokentimestamp")) {
      value = OAuthTokenTimestamp;
      return true;
    } else if (0 == _comparer.Compare(key, "oauthverifier")) {
      value = OAuthVerifier;
      return true;
    } else if (0 == _comparer.Compare(key, "offline")) {
      value = Offline;
      return true;
    } else if (0 == _comparer.Compare(key, "other")) {
      value = Other;
      return true;
    } else if (0 == _comparer.Compare(key, "pagesize")) {
      value = Pagesize;
      return true;
    } else if (0 == _comparer.Compare(key, "poolidletimeout")) {
      value = PoolIdleTimeout;
      return true;
    } else if (0 == _comparer.Compare(key, "poolmaxsize")) {
      value = PoolMaxSize;
      return true;
    } else if (0 == _comparer.Compare(key, "poolminsize")) {
      value = PoolMinSize;
      return true;
    } else if (0 == _comparer.Compare(key, "poolwaittime")) {
      value = PoolWaitTime;
      return true;
    } else if (0 == _comparer.Compare(key, "proxyauthscheme")) {
      value = ProxyAuthScheme;
      return true;
    } else if (0 == _comparer.Compare(key, "proxyautodetect")) {
      value = ProxyAutoDetect;
      return true;
    } else if (0 == _comparer.Compare(key, "proxyexceptions")) {
      value = ProxyExceptions;
      return true;
    } else if (0 == _comparer.Compare(key, "proxypassword")) {
      value = ProxyPassword;
      return true;
    } else if (0 == _comparer.Compare(key, "proxyport")) {
      value = ProxyPort;
      return true;
    } else if (0 == _comparer.Compare(key, "proxyserver")) {
      value = ProxyServer;
      return true;
    } else if (0 == _comparer.Compare(key, "proxyssltype")) {
      value = ProxySSLType;
      return true;
    } else if (0 == _comparer.Compare(key, "proxyuser")) {
      value = ProxyUser;
      return true;
    } else if (0 == _comparer.Compare(key, "pseudocolumns")) {
      value = PseudoColumns;
      return true;
    } else if (0 == _comparer.Compare(key, "readonly")) {
      value = Readonly;
      return true;
    } else if (0 == _comparer.Compare(key, "rtk")) {
      value = RTK;
      return true;
    } else if (0 == _comparer.Compare(key, "schema")) {
      value = Schema;
      return true;
    } else if (0 == _comparer.Compare(key, "sslservercert")) {
      value = SSLServerCert;
      return true;
    } else if (0 == _comparer.Compare(key, "supportenhancedsql")) {
      value = SupportEnhancedSQL;
      return true;
    } else if (0 == _comparer.Compare(key, "tables")) {
      value = Tables;
      return true;
    } else if (0 == _comparer.Compare(key, "ticketpropertiesfile")) {
      value = TicketPropertiesFile;
      return true;
    } else if (0 == _comparer.Compare(key, "timeout")) {
      value = Timeout;
      return true;
    } else if (0 == _comparer.Compare(key, "useconnectionpooling")) {
      value = UseConnectionPooling;
      return true;
    } else if (0 == _comparer.Compare(key, "usedisplaynames")) {
      value = UseDisplayNames;
      return true;
    } else if (0 == _comparer.Compare(key, "usedropdownlabels")) {
      value = UseDropdownLabels;
      return true;
    } else if (0 == _comparer.Compare(key, "usesimplenames")) {
      value = UseSimpleNames;
      return true;
    } else if (0 == _comparer.Compare(key, "verbosity")) {
      value = Verbosity;
      return true;
    } else if (0 == _comparer.Compare(key, "views")) {
      value = Views;
      return true;
    } else if (ProviderUndocumentedPropertyList.Contains(key)) {
      if (UndocumentedProperties.ContainsKey(key)) {
        // Values stored by TrySetValue are strings, so this branch always hands out string or
        // null.
        value = UndocumentedProperties[key];
      } else {
        value = null;
      }
      return true;
    } else if (key.StartsWith("_persist_")) {
      if (UndocumentedProperties.ContainsKey(key)) {
        value = UndocumentedProperties[key];
      }
      // Returns true with value still null when no entry exists, mirroring the undocumented branch
      // above.
      return true;
    } else {
      // Only names outside all three groups fail. The indexer turns this into the InvalidKeyword
      // exception.
      return false;
    }
  }
  
  /// <summary>
  /// Converts the object to each property's type and assigns through the public setter, so SetValue
  /// keeps the base dictionary in step. A conversion exception escapes before the setter runs,
  /// leaving the old value in place. The base ConnectionString setter reaches this method for every
  /// parsed pair.
  /// </summary>
  private bool TrySetValue(string key, object value) {
    // Uses the same normalization as TryGetValue, so a name that reads successfully also writes.
    // For example "Proxy Port" and "proxyport" both set ProxyPort.
    key = regex.Replace(key, string.Empty).ToLowerInvariant();
    if (0 == _comparer.Compare(key, "apikey")) {
      // String properties use Convert.ToString(object), which turns a null value into "" rather
      // than null. So this["API Key"] = null leaves APIKey as "".
      APIKey = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "archived")) {
      // Bool properties use Convert.ToBoolean. Text must be "true" or "false" in any case;
      // otherwise FormatException. A boxed int is accepted, with 0 meaning false. A null value
      // gives false.
      Archived = Convert.ToBoolean(value);
      return true;
    } else if (0 == _comparer.Compare(key, "authscheme")) {
      AuthScheme = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "autocache")) {
      AutoCache = Convert.ToBoolean(value);
      return true;
    } else if (0 == _comparer.Compare(key, "browsableschemas")) {
      BrowsableSchemas = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "cacheconnection")) {
      CacheConnection = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "cachelocation")) {
      CacheLocation = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "cachemetadata")) {
      CacheMetadata = Convert.ToBoolean(value);
      return true;
    } else if (0 == _comparer.Compare(key, "cacheprovider")) {
      CacheProvider = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "cachetolerance")) {
      // Int properties use Convert.ToInt32. "30" becomes 30, "abc" throws FormatException,
      // "3000000000" throws OverflowException, and null gives 0.
      CacheTolerance = Convert.ToInt32(value);
      return true;
    } else if (0 == _comparer.Compare(key, "callbackurl")) {
      CallbackURL = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "columnsizes")) {
      ColumnSizes = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "companypropertiesfile")) {
      CompanyPropertiesFile = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "connectionlifetime")) {
      ConnectionLifeTime = Convert.ToInt32(value);
      return true;
    } else if (0 == _comparer.Compare(key, "contactpropertiesfile")) {
      ContactPropertiesFile = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "dealpropertiesfile")) {
      DealPropertiesFile = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "expandassociations")) {
      ExpandAssociations = Convert.ToBoolean(value);
      return true;
    } else if (0 == _comparer.Compare(key, "firewallpassword")) {
      FirewallPassword = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "firewallport")) {
      FirewallPort = Convert.ToInt32(value);
      return true;
    } else if (0 == _comparer.Compare(key, "firewallserver")) {
      FirewallServer = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "firewalltype")) {
      FirewallType = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "firewalluser")) {
      FirewallUser = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "generateschemafiles")) {
      GenerateSchemaFiles = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "initiateoauth")) {
      InitiateOAuth = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "location")) {
      Location = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "logfile")) {
      Logfile = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "logmodules")) {
      LogModules = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "maxlogfilecount")) {
      MaxLogFileCount = Convert.ToInt32(value);
      return true;
    } else if (0 == _comparer.Compare(key, "maxlogfilesize")) {
      MaxLogFileSize = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "maxrows")) {
      MaxRows = Convert.ToInt32(value);
      return true;
    } else if (0 == _comparer.Compare(key, "numbercolumnmode")) {
      NumberColumnMode = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "oauthaccesstoken")) {
      OAuthAccessToken = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "oauthclientid")) {
      OAuthClientId = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "oauthclientsecret")) {
      OAuthClientSecret = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "oauthexpiresin")) {
      OAuthExpiresIn = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "oauthoptionalscopes")) {
      OAuthOptionalScopes = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "oauthrefreshtoken")) {
      OAuthRefreshToken = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "oauthrequiredscopes")) {
      OAuthRequiredScopes = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "oauthsettingslocation")) {
      OAuthSettingsLocation = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "oauthtokentimestamp")) {
      OAuthTokenTimestamp = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "oauthverifier")) {
      OAuthVerifier = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "offline")) {
      Offline = Convert.ToBoolean(value);
      return true;
    } else if (0 == _comparer.Compare(key, "other")) {
      Other = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "pagesize")) {
      Pagesize = Convert.ToInt32(value);
      return true;
    } else if (0 == _comparer.Compare(key, "poolidletimeout")) {
      PoolIdleTimeout = Convert.ToInt32(value);
      return true;
    } else if (0 == _comparer.Compare(key, "poolmaxsize")) {
      PoolMaxSize = Convert.ToInt32(value);
      return true;
    } else if (0 == _comparer.Compare(key, "poolminsize")) {
      PoolMinSize = Convert.ToInt32(value);
      return true;
    } else if (0 == _comparer.Compare(key, "poolwaittime")) {
      PoolWaitTime = Convert.ToInt32(value);
      return true;
    } else if (0 == _comparer.Compare(key, "proxyauthscheme")) {
      ProxyAuthScheme = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "proxyautodetect")) {
      // Turning auto-detection off needs "false", since any other text except "true" throws here.
      ProxyAutoDetect = Convert.ToBoolean(value);
      return true;
    } else if (0 == _comparer.Compare(key, "proxyexceptions")) {
      ProxyExceptions = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "proxypassword")) {
      ProxyPassword = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "proxyport")) {
      ProxyPort = Convert.ToInt32(value);
      return true;
    } else if (0 == _comparer.Compare(key, "proxyserver")) {
      ProxyServer = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "proxyssltype")) {
      ProxySSLType = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "proxyuser")) {
      ProxyUser = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "pseudocolumns")) {
      PseudoColumns = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "readonly")) {
      Readonly = Convert.ToBoolean(value);
      return true;
    } else if (0 == _comparer.Compare(key, "rtk")) {
      RTK = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "schema")) {
      Schema = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "sslservercert")) {
      SSLServerCert = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "supportenhancedsql")) {
      SupportEnhancedSQL = Convert.ToBoolean(value);
      return true;
    } else if (0 == _comparer.Compare(key, "tables")) {
      Tables = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "ticketpropertiesfile")) {
      TicketPropertiesFile = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "timeout")) {
      Timeout = Convert.ToInt32(value);
      return true;
    } else if (0 == _comparer.Compare(key, "useconnectionpooling")) {
      UseConnectionPooling = Convert.ToBoolean(value);
      return true;
    } else if (0 == _comparer.Compare(key, "usedisplaynames")) {
      UseDisplayNames = Convert.ToBoolean(value);
      return true;
    } else if (0 == _comparer.Compare(key, "usedropdownlabels")) {
      UseDropdownLabels = Convert.ToBoolean(value);
      return true;
    } else if (0 == _comparer.Compare(key, "usesimplenames")) {
      UseSimpleNames = Convert.ToBoolean(value);
      return true;
    } else if (0 == _comparer.Compare(key, "verbosity")) {
      Verbosity = Convert.ToString(value);
      return true;
    } else if (0 == _comparer.Compare(key, "views")) {
      Views = Convert.ToString(value);
      return true;
    } else if (ProviderUndocumentedPropertyList.Contains(key)) {
      // Stores the string in UndocumentedProperties only, not in the base dictionary. A null value
      // becomes "" through Convert.ToString(object). The ConnectionString getter emits these from
      // the dictionary after the documented keys.
      UndocumentedProperties[key] = Convert.ToString(value);
      return true;
    } else {
      // Unknown names, including any "_persist_" name, are rejected without storing anything. The
      // indexer then throws InvalidKeyword's ArgumentException.
      return false;
    }
  }
}
}
