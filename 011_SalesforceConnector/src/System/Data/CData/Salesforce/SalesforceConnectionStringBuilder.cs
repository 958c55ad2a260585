/*
 * Holds Salesforce connection settings as typed properties layered over the key/value store of
 * DbConnectionStringBuilder. Each property setter first writes its private backing field and then
 * passes the same value to SetValue, using the property's display name (such as "Auth Scheme") as
 * the key. Each getter returns only the field. The ConnectionString property parses incoming text
 * pair by pair and rewrites it through ConnectionStringWriter before handing it to the base class.
 * On read, it rebuilds the text from the stored keys and then appends any listed undocumented
 * properties.
 */
#pragma warning disable 1591

namespace System.Data.CData.Salesforce {
  using System;
  using System.ComponentModel;
  using System.Data.Common;
  using System.Globalization;
  using System.Security;
  using System.Collections.Generic;
  using SalesforceConnector;

  [System.ComponentModel.TypeConverterAttribute(typeof(SalesforceConnectionStringBuilderPropertySorter))]
  [System.ComponentModel.DefaultProperty("AuthScheme")]
  public partial class SalesforceConnectionStringBuilder : DbConnectionStringBuilder {

    /// <summary>
    /// Delegates with an empty string. That takes the setter's null-or-empty branch, so a new
    /// builder starts with no keys in the base store, while each typed property below still holds
    /// its field initializer.
    /// </summary>
    public SalesforceConnectionStringBuilder() : this("") {
  }

    /// <summary>
    /// Starts null, and neither constructor assigns it.
    /// </summary>
    System.Collections.ObjectModel.ReadOnlyCollection<string> _validKeyWords = null;
    /// <summary>
    /// Compares ordinally while ignoring case, so "Auth Scheme" and "AUTH SCHEME" count as the same
    /// key under this comparer.
    /// </summary>
    StringComparer _comparer = StringComparer.OrdinalIgnoreCase;
    public SalesforceConnectionStringBuilder(string connString) {
      // Clear runs before the assignment so the store holds no keys from earlier. The
      // ConnectionString setter then fills it from connString, which means construction goes
      // through the same parse-and-rewrite path as any later assignment.
      this.Clear();
      this.ConnectionString = connString;
    }

    /// <summary>
    /// Declared without override, so this property hides the base one. Code that holds the object
    /// as a DbConnectionStringBuilder reaches the base property directly, which skips both the
    /// parse-and-rewrite on set and the undocumented-property merge on get.
    /// </summary>
    public string ConnectionString {
      get {
        // The getter builds fresh text on every read from the keys currently in the store. It does
        // not return the text that was last assigned, so key order and formatting come from the
        // store and the writer.
        ConnectionStringWriter builder = new ConnectionStringWriter();

        foreach (string k in this.Keys) {
          // Keys are lowercased with the invariant culture, so output names come out lowercase;
          // for example, the "Auth Scheme" key written by the AuthScheme setter appears as "auth
          // scheme". The lookups below pass this lowercased key, and DbConnectionStringBuilder
          // matches keys without regard to case.
          string lowerCaseKey = k.ToLowerInvariant();
          object o;
          // A key is written only when ShouldSerialize accepts it and TryGetValue finds it. The
          // out value o is not used after the test, and the value is read again through the
          // indexer.
          if (ShouldSerialize(lowerCaseKey) && TryGetValue(lowerCaseKey, out o)) {
            // A null value is passed to the writer as null. Any other value goes through
            // Convert.ToString with the invariant culture: a bool true becomes "True" and an int
            // 2000 becomes "2000", whatever the thread's culture is.
            builder.AppendConnectionStringPart(lowerCaseKey, this[lowerCaseKey] == null ? null 
              : Convert.ToString(this[lowerCaseKey], CultureInfo.InvariantCulture));
          }
        }

        // Second pass, after all stored keys. Each name in ProviderUndocumentedPropertyList is
        // lowercased and looked up in UndocumentedProperties, and only names found there are
        // appended. An entry whose name is missing from the list is never written. Because the
        // lookup uses the lowercased name, an entry stored under a mixed-case key matches only if
        // that dictionary ignores case.
        foreach (string key in ProviderUndocumentedPropertyList) {
            string lowerCaseKey = key.ToLowerInvariant();
            if (UndocumentedProperties.ContainsKey(lowerCaseKey))
            {
                builder.AppendConnectionStringPart(lowerCaseKey, UndocumentedProperties[lowerCaseKey]);
            }
        }

        string connString = builder.ToConnectionString();
        return connString;
      }
      set {
        // Null or empty input goes straight to the base setter without parsing, and
        // DbConnectionStringBuilder treats that as removing every key.
        if(string.IsNullOrEmpty(value)) {
          base.ConnectionString = value;
        } else {
          // Non-empty text is read one pair at a time. Parse returns null when no pairs remain,
          // which ends the loop, and each pair is re-emitted through a fresh writer. The base
          // class therefore receives text in the writer's format rather than the caller's exact
          // spelling.
          ConnectionStringParser src = new ConnectionStringParser(value);
          ConnectionStringWriter builder = new ConnectionStringWriter();
          ConnectionStringPair prop;
          while(((prop = src.Parse()) != null)) {
            builder.AppendConnectionStringPart(prop.Key, prop.Value);
          }
          // The base store is assigned only after the whole input has been parsed. If Parse or the
          // writer throws partway through, the previous keys stay in place.
          base.ConnectionString = builder.ToConnectionString();
        }
      }
    }

    Dictionary<string, string> _undocumentedProperties;

    List<string> _providerUndocumentedPropertyList;

    /// <summary>
    /// Shared pattern for each typed property below. The field initializer repeats the DefaultValue
    /// attribute text, which a property grid compares against to decide whether the value was
    /// changed. The getter returns the field alone, and the setter updates the field before calling
    /// SetValue, so a change made through the property reaches both the field and the store.
    /// </summary>
    private bool _AllOrNone=false;
    /// <summary>
    /// RefreshProperties.All asks a property grid to re-query every property after this one
    /// changes, and every property in this class carries it.
    /// </summary>
    [System.ComponentModel.DisplayName("All Or None")]
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Category("")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("A boolean indicating if you would like all inserts, updates, or deletes to fail in a request if even a single record fails.")]
    public bool AllOrNone {
      get {
        bool val = _AllOrNone;
        return val;
      }
      set {
        _AllOrNone = value;
        // The key passed here is the display name with spaces, not the C# name. After the getter
        // lowercases it, the connection string shows "all or none".
        this.SetValue("All Or None", value);
      }
    }

    /// <summary>
    /// Held as text rather than a number, so the setter accepts any string without checking its
    /// format.
    /// </summary>
    private string _APIVersion="53.0";
    [System.ComponentModel.DisplayName("API Version")]
    [System.ComponentModel.DefaultValue("53.0")]
    [System.ComponentModel.Category("Connection")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The version of the Salesforce API used.")]
    public string APIVersion {
      get {
        string val = _APIVersion;
        return val;
      }
      set {
        _APIVersion = value;
        this.SetValue("API Version", value);
      }
    }

    private bool _ArchiveMode=false;
    [System.ComponentModel.DisplayName("Archive Mode")]
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Category("")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("Boolean indicating whether to include deleted and archived records with a standard SELECT query.")]
    public bool ArchiveMode {
      get {
        bool val = _ArchiveMode;
        return val;
      }
      set {
        _ArchiveMode = value;
        this.SetValue("Archive Mode", value);
      }
    }

    /// <summary>
    /// The TypeConverter together with CandidateValue offers the listed schemes as choices in a
    /// designer. The setter does no checking, though, so any string, including one not in the list,
    /// is stored and written out.
    /// </summary>
    private string _AuthScheme="Auto";
    [System.ComponentModel.TypeConverterAttribute(typeof(SalesforceConnectionStringBuilderConverter))]
    [System.ComponentModel.DisplayName("Auth Scheme")]
    [System.ComponentModel.DefaultValue("Auto")]
    [CandidateValue("Auto,Basic,OAuth,OAuthJWT,OneLogin,PingFederate,OKTA,ADFS,AzureAD")]
    [System.ComponentModel.Category("Authentication")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The type of authentication to use when connecting to Salesforce.")]
    public string AuthScheme {
      get {
        string val = _AuthScheme;
        return val;
      }
      set {
        _AuthScheme = value;
        this.SetValue("Auth Scheme", value);
      }
    }

    /// <summary>
    /// Only the flag is stored here. The cache target is read from other properties, namely
    /// CacheLocation, or CacheConnection together with CacheProvider.
    /// </summary>
    private bool _AutoCache=false;
    [System.ComponentModel.DisplayName("Auto Cache")]
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Category("Caching")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("Automatically caches the results of SELECT queries into a cache database specified by either CacheLocation or both of CacheConnection and CacheProvider .")]
    public bool AutoCache {
      get {
        bool val = _AutoCache;
        return val;
      }
      set {
        _AutoCache = value;
        this.SetValue("Auto Cache", value);
      }
    }

    /// <summary>
    /// Kept as one comma-separated string; nothing in this class splits it into separate schema
    /// names.
    /// </summary>
    private string _BrowsableSchemas="";
    [System.ComponentModel.DisplayName("Browsable Schemas")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("Schema")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC.")]
    public string BrowsableSchemas {
      get {
        string val = _BrowsableSchemas;
        return val;
      }
      set {
        _BrowsableSchemas = value;
        this.SetValue("Browsable Schemas", value);
      }
    }

    /// <summary>
    /// Same designer choice list mechanism as AuthScheme; the setter stores any string as given.
    /// </summary>
    private string _BulkAPIConcurrencyMode="Serial";
    [System.ComponentModel.TypeConverterAttribute(typeof(SalesforceConnectionStringBuilderConverter))]
    [System.ComponentModel.DisplayName("Bulk API Concurrency Mode")]
    [System.ComponentModel.DefaultValue("Serial")]
    [CandidateValue("Serial,Parallel")]
    [System.ComponentModel.Category("BulkAPI")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The concurrency mode for processing bulk rows with BULK API v1.")]
    public string BulkAPIConcurrencyMode {
      get {
        string val = _BulkAPIConcurrencyMode;
        return val;
      }
      set {
        _BulkAPIConcurrencyMode = value;
        this.SetValue("Bulk API Concurrency Mode", value);
      }
    }

    /// <summary>
    /// Held as an int, unlike the polling interval and query timeout below, which are strings.
    /// Those two keep whatever text they are given, such as "500" or "25", and their units are not
    /// part of the value.
    /// </summary>
    private int _BulkPageSize=2000;
    [System.ComponentModel.DisplayName("Bulk Page Size")]
    [System.ComponentModel.DefaultValue(2000)]
    [System.ComponentModel.Category("BulkAPI")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The number of records to retrieve before returning results to the user when UseBulkAPI=true.")]
    public int BulkPageSize {
      get {
        int val = _BulkPageSize;
        return val;
      }
      set {
        _BulkPageSize = value;
        this.SetValue("Bulk Page Size", value);
      }
    }

    /// <summary>
    /// A string, so a non-numeric value is accepted here and only fails wherever the text is later
    /// read as a number.
    /// </summary>
    private string _BulkPollingInterval="500";
    [System.ComponentModel.DisplayName("Bulk Polling Interval")]
    [System.ComponentModel.DefaultValue("500")]
    [System.ComponentModel.Category("BulkAPI")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The time interval in milliseconds between requests that check the availability of the bulk query response. The default value is 500 ms.")]
    public string BulkPollingInterval {
      get {
        string val = _BulkPollingInterval;
        return val;
      }
      set {
        _BulkPollingInterval = value;
        this.SetValue("Bulk Polling Interval", value);
      }
    }

    private string _BulkQueryTimeout="25";
    [System.ComponentModel.DisplayName("Bulk Query Timeout")]
    [System.ComponentModel.DefaultValue("25")]
    [System.ComponentModel.Category("BulkAPI")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The timeout in minutes for which the provider will wait for a bulk query response. The default value is 25 minutes.")]
    public string BulkQueryTimeout {
      get {
        string val = _BulkQueryTimeout;
        return val;
      }
      set {
        _BulkQueryTimeout = value;
        this.SetValue("Bulk Query Timeout", value);
      }
    }

    /// <summary>
    /// A whole connection string stored as a single value. How its own separators are quoted when
    /// written out depends on ConnectionStringWriter.
    /// </summary>
    private string _CacheConnection="";
    [System.ComponentModel.DisplayName("Cache Connection")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("Caching")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The connection string for the cache database. This property is always used in conjunction with CacheProvider . Setting both properties will override the value set for CacheLocation for caching data.")]
    public string CacheConnection {
      get {
        string val = _CacheConnection;
        return val;
      }
      set {
        _CacheConnection = value;
        this.SetValue("Cache Connection", value);
      }
    }

    /// <summary>
    /// The %APPDATA% token is kept literally in the field and in the store, because this class does
    /// no environment variable expansion. FolderSelector gives the designer a folder picker.
    /// </summary>
    private string _CacheLocation="%APPDATA%\\CData\\Salesforce Data Provider";
    [System.ComponentModel.DisplayName("Cache Location")]
    [System.ComponentModel.DefaultValue("%APPDATA%\\CData\\Salesforce Data Provider")]
    [System.ComponentModel.Category("Caching")]
    [System.ComponentModel.Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("Specifies the path to the cache when caching to a file.")]
    public string CacheLocation {
      get {
        string val = _CacheLocation;
        return val;
      }
      set {
        _CacheLocation = value;
        this.SetValue("Cache Location", value);
      }
    }

    /// <summary>
    /// A plain flag with no link to the other caching settings inside this class.
    /// </summary>
    private bool _CacheMetadata=false;
    [System.ComponentModel.DisplayName("Cache Metadata")]
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Category("Caching")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("This property determines whether or not to cache the table metadata to a file store.")]
    public bool CacheMetadata {
      get {
        bool val = _CacheMetadata;
        return val;
      }
      set {
        _CacheMetadata = value;
        this.SetValue("Cache Metadata", value);
      }
    }

    private string _CacheProvider="";
    [System.ComponentModel.DisplayName("Cache Provider")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("Caching")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The name of the provider to be used to cache data.")]
    public string CacheProvider {
      get {
        string val = _CacheProvider;
        return val;
      }
      set {
        _CacheProvider = value;
        this.SetValue("Cache Provider", value);
      }
    }

    /// <summary>
    /// An int number of seconds, written as invariant digits; the default 600 comes out as "600".
    /// </summary>
    private int _CacheTolerance=600;
    [System.ComponentModel.DisplayName("Cache Tolerance")]
    [System.ComponentModel.DefaultValue(600)]
    [System.ComponentModel.Category("Caching")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The tolerance for stale data in the cache specified in seconds when using AutoCache .")]
    public int CacheTolerance {
      get {
        int val = _CacheTolerance;
        return val;
      }
      set {
        _CacheTolerance = value;
        this.SetValue("Cache Tolerance", value);
      }
    }

    /// <summary>
    /// The default value appears in both the initializer and the DefaultValue attribute, and the
    /// two must be changed together.
    /// </summary>
    private string _CallbackURL="http://localhost:33333";
    [System.ComponentModel.DisplayName("Callback URL")]
    [System.ComponentModel.DefaultValue("http://localhost:33333")]
    [System.ComponentModel.Category("OAuth")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The OAuth callback URL to return to when authenticating. This value must match the callback URL you specify in your app settings.")]
    public string CallbackURL {
      get {
        string val = _CallbackURL;
        return val;
      }
      set {
        _CallbackURL = value;
        this.SetValue("Callback URL", value);
      }
    }

    /// <summary>
    /// An int with default 0, stored and written as given, with no range check.
    /// </summary>
    private int _ConnectionLifeTime=0;
    [System.ComponentModel.DisplayName("Connection Life Time")]
    [System.ComponentModel.DefaultValue(0)]
    [System.ComponentModel.Category("")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed.")]
    public int ConnectionLifeTime {
      get {
        int val = _ConnectionLifeTime;
        return val;
      }
      set {
        _ConnectionLifeTime = value;
        this.SetValue("Connection Life Time", value);
      }
    }

    private bool _ContinueOnAlterException=false;
    [System.ComponentModel.DisplayName("Continue On Alter Exception")]
    [System.ComponentModel.DefaultValue(false)]
    [System.ComponentModel.Category("")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("Whether you want to continue after a ALTER statement has failed.")]
    public bool ContinueOnAlterException {
      get {
        bool val = _ContinueOnAlterException;
        return val;
      }
      set {
        _ContinueOnAlterException = value;
        this.SetValue("Continue On Alter Exception", value);
      }
    }

    /// <summary>
    /// FileSelector gives a file picker in a designer; like the other %APPDATA% paths, the path is
    /// stored unexpanded.
    /// </summary>
    private string _CredentialsLocation="%APPDATA%\\CData\\Salesforce Data Provider\\CredentialsFile.txt";
    [System.ComponentModel.DisplayName("Credentials Location")]
    [System.ComponentModel.DefaultValue("%APPDATA%\\CData\\Salesforce Data Provider\\CredentialsFile.txt")]
    [System.ComponentModel.Category("Authentication")]
    [System.ComponentModel.Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The location of the settings file where token retrieved with OKTA MFA is saved.")]
    public string CredentialsLocation {
      get {
        string val = _CredentialsLocation;
        return val;
      }
      set {
        _CredentialsLocation = value;
        this.SetValue("Credentials Location", value);
      }
    }

    /// <summary>
    /// The choice list includes names with underscores, which are stored exactly as picked;
    /// matching against the list happens only in the designer.
    /// </summary>
    private string _FilterScope="None";
    [System.ComponentModel.TypeConverterAttribute(typeof(SalesforceConnectionStringBuilderConverter))]
    [System.ComponentModel.DisplayName("Filter Scope")]
    [System.ComponentModel.DefaultValue("None")]
    [CandidateValue("None,Delegated,Everything,Mine,MineAndMyGroups,My_Territory,My_Team_Territory,Team")]
    [System.ComponentModel.Category("")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("Optional scope to limit the records returned from queries.")]
    public string FilterScope {
      get {
        string val = _FilterScope;
        return val;
      }
      set {
        _FilterScope = value;
        this.SetValue("Filter Scope", value);
      }
    }

    /// <summary>
    /// PasswordPropertyText masks the value only in a property grid. The field and the store hold
    /// plain text, and the ConnectionString getter writes it out like any other key that
    /// ShouldSerialize accepts.
    /// </summary>
    private string _FirewallPassword="";
    [System.ComponentModel.DisplayName("Firewall Password")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("Firewall")]
    [System.ComponentModel.PasswordPropertyTextAttribute(true)]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("A password used to authenticate to a proxy-based firewall.")]
    public string FirewallPassword {
      get {
        string val = _FirewallPassword;
        return val;
      }
      set {
        _FirewallPassword = value;
        this.SetValue("Firewall Password", value);
      }
    }

    /// <summary>
    /// An int with default 0. The value is stored as given with no port range check, so any int,
    /// negative ones included, reaches the store.
    /// </summary>
    private int _FirewallPort=0;
    [System.ComponentModel.DisplayName("Firewall Port")]
    [System.ComponentModel.DefaultValue(0)]
    [System.ComponentModel.Category("Firewall")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The TCP port for a proxy-based firewall.")]
    public int FirewallPort {
      get {
        int val = _FirewallPort;
        return val;
      }
      set {
        _FirewallPort = value;
        this.SetValue("Firewall Port", value);
      }
    }

    /// <summary>
    /// Takes a name or an address as free text with no validation.
    /// </summary>
    private string _FirewallServer="";
    [System.ComponentModel.DisplayName("Firewall Server")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("Firewall")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The name or IP address of a proxy-based firewall.")]
    public string FirewallServer {
      get {
        string val = _FirewallServer;
        return val;
      }
      set {
        _FirewallServer = value;
        this.SetValue("Firewall Server", value);
      }
    }

    /// <summary>
    /// Upper-case choice values such as "NONE" are stored as typed; the setter does not normalize
    /// case.
    /// </summary>
    private string _FirewallType="NONE";
    [System.ComponentModel.TypeConverterAttribute(typeof(SalesforceConnectionStringBuilderConverter))]
    [System.ComponentModel.DisplayName("Firewall Type")]
    [System.ComponentModel.DefaultValue("NONE")]
    [CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
    [System.ComponentModel.Category("Firewall")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The protocol used by a proxy-based firewall.")]
    public string FirewallType {
      get {
        string val = _FirewallType;
        return val;
      }
      set {
        _FirewallType = value;
        this.SetValue("Firewall Type", value);
      }
    }

    /// <summary>
    /// Plain text alongside FirewallPassword. The two are stored under separate keys and are not
    /// linked here.
    /// </summary>
    private string _FirewallUser="";
    [System.ComponentModel.DisplayName("Firewall User")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("Firewall")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The user name to use to authenticate with a proxy-based firewall.")]
    public string FirewallUser {
      get {
        string val = _FirewallUser;
        return val;
      }
      set {
        _FirewallUser = value;
        this.SetValue("Firewall User", value);
      }
    }

    /// <summary>
    /// Same choice list mechanism; the default "NONE" must match the attribute text so the designer
    /// treats it as unchanged.
    /// </summary>
    private string _IncludeMetadataDescription="NONE";
    [System.ComponentModel.TypeConverterAttribute(typeof(SalesforceConnectionStringBuilderConverter))]
    [System.ComponentModel.DisplayName("Include Metadata Description")]
    [System.ComponentModel.DefaultValue("NONE")]
    [CandidateValue("NONE,Columns,Tables,TablesAndColumns")]
    [System.ComponentModel.Category("")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("Set this property to a value other than NONE if you want to retrieve the descriptions for columns, tables or both of them from the Metadata API.")]
    public string IncludeMetadataDescription {
      get {
        string val = _IncludeMetadataDescription;
        return val;
      }
      set {
        _IncludeMetadataDescription = value;
        this.SetValue("Include Metadata Description", value);
      }
    }

    /// <summary>
    /// Choices "OFF", "GETANDREFRESH" and "REFRESH" are offered by the converter; the setter stores
    /// any string.
    /// </summary>
    private string _InitiateOAuth="OFF";
    [System.ComponentModel.TypeConverterAttribute(typeof(SalesforceConnectionStringBuilderConverter))]
    [System.ComponentModel.DisplayName("Initiate OAuth")]
    [System.ComponentModel.DefaultValue("OFF")]
    [CandidateValue("OFF,GETANDREFRESH,REFRESH")]
    [System.ComponentModel.Category("OAuth")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("Set this property to initiate the process to obtain or refresh the OAuth access token when you connect.")]
    public string InitiateOAuth {
      get {
        string val = _InitiateOAuth;
        return val;
      }
      set {
        _InitiateOAuth = value;
        this.SetValue("Initiate OAuth", value);
      }
    }

    /// <summary>
    /// Another unexpanded %APPDATA% path, picked with FolderSelector in a designer.
    /// </summary>
    private string _Location="%APPDATA%\\CData\\Salesforce Data Provider\\Schema";
    [System.ComponentModel.DisplayName("Location")]
    [System.ComponentModel.DefaultValue("%APPDATA%\\CData\\Salesforce Data Provider\\Schema")]
    [System.ComponentModel.Category("Schema")]
    [System.ComponentModel.Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("A path to the directory that contains the schema files defining tables, views, and stored procedures.")]
    public string Location {
      get {
        string val = _Location;
        return val;
      }
      set {
        _Location = value;
        this.SetValue("Location", value);
      }
    }

    /// <summary>
    /// The default is empty text. FileSelector lets a designer pick the target file.
    /// </summary>
    private string _Logfile="";
    [System.ComponentModel.DisplayName("Logfile")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("Logging")]
    [System.ComponentModel.Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("A filepath which designates the name and location of the log file.")]
    public string Logfile {
      get {
        string val = _Logfile;
        return val;
      }
      set {
        _Logfile = value;
        this.SetValue("Logfile", value);
      }
    }

    private string _LoginURL="";
    [System.ComponentModel.DisplayName("Login URL")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("Connection")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("URL to the Salesforce server used for logging in.")]
    public string LoginURL {
      get {
        string val = _LoginURL;
        return val;
      }
      set {
        _LoginURL = value;
        this.SetValue("Login URL", value);
      }
    }

    /// <summary>
    /// Stored as one string; no parsing into module names happens here.
    /// </summary>
    private string _LogModules="";
    [System.ComponentModel.DisplayName("Log Modules")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("Logging")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("Core modules to be included in the log file.")]
    public string LogModules {
      get {
        string val = _LogModules;
        return val;
      }
      set {
        _LogModules = value;
        this.SetValue("Log Modules", value);
      }
    }

    /// <summary>
    /// Defaults to -1 and is stored as given. The getter writes it as "-1" through the invariant
    /// conversion.
    /// </summary>
    private int _MaxLogFileCount=-1;
    [System.ComponentModel.DisplayName("Max Log File Count")]
    [System.ComponentModel.DefaultValue(-1)]
    [System.ComponentModel.Category("Logging")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("A string specifying the maximum file count of log files.")]
    public int MaxLogFileCount {
      get {
        int val = _MaxLogFileCount;
        return val;
      }
      set {
        _MaxLogFileCount = value;
        this.SetValue("Max Log File Count", value);
      }
    }

    /// <summary>
    /// Text with a unit suffix, such as "100MB", rather than a byte count, so nothing in this class
    /// checks or converts it.
    /// </summary>
    private string _MaxLogFileSize="100MB";
    [System.ComponentModel.DisplayName("Max Log File Size")]
    [System.ComponentModel.DefaultValue("100MB")]
    [System.ComponentModel.Category("Logging")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("A string specifying the maximum size in bytes for a log file (for example, 10 MB).")]
    public string MaxLogFileSize {
      get {
        string val = _MaxLogFileSize;
        return val;
      }
      set {
        _MaxLogFileSize = value;
        this.SetValue("Max Log File Size", value);
      }
    }

    /// <summary>
    /// Defaults to -1 and is stored with no range check; the description ties it to queries without
    /// aggregation or grouping.
    /// </summary>
    private int _MaxRows=-1;
    [System.ComponentModel.DisplayName("Max Rows")]
    [System.ComponentModel.DefaultValue(-1)]
    [System.ComponentModel.Category("")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time.")]
    public int MaxRows {
      get {
        int val = _MaxRows;
        return val;
      }
      set {
        _MaxRows = value;
        this.SetValue("Max Rows", value);
      }
    }

    /// <summary>
    /// Stored and written as plain text, with no PasswordPropertyText masking in the designer.
    /// </summary>
    private string _OAuthAccessToken="";
    [System.ComponentModel.DisplayName("OAuth Access Token")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("OAuth")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The access token for connecting using OAuth.")]
    public string OAuthAccessToken {
      get {
        string val = _OAuthAccessToken;
        return val;
      }
      set {
        _OAuthAccessToken = value;
        this.SetValue("OAuth Access Token", value);
      }
    }

    /// <summary>
    /// Free-text URL with no validation in the setter.
    /// </summary>
    private string _OAuthAccessTokenURL="";
    [System.ComponentModel.DisplayName("OAuth Access Token URL")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("OAuth")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The URL to retrieve the OAuth access token from.")]
    public string OAuthAccessTokenURL {
      get {
        string val = _OAuthAccessTokenURL;
        return val;
      }
      set {
        _OAuthAccessTokenURL = value;
        this.SetValue("OAuth Access Token URL", value);
      }
    }

    /// <summary>
    /// Free-text URL with no validation in the setter.
    /// </summary>
    private string _OAuthAuthorizationURL="";
    [System.ComponentModel.DisplayName("OAuth Authorization URL")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("OAuth")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The authorization URL for the OAuth service.")]
    public string OAuthAuthorizationURL {
      get {
        string val = _OAuthAuthorizationURL;
        return val;
      }
      set {
        _OAuthAuthorizationURL = value;
        this.SetValue("OAuth Authorization URL", value);
      }
    }

    /// <summary>
    /// Plain string, written to the connection string under the "oauth client id" key after
    /// lowercasing.
    /// </summary>
    private string _OAuthClientId="";
    [System.ComponentModel.DisplayName("OAuth Client Id")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("OAuth")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The client ID assigned when you register your application with an OAuth authorization server.")]
    public string OAuthClientId {
      get {
        string val = _OAuthClientId;
        return val;
      }
      set {
        _OAuthClientId = value;
        this.SetValue("OAuth Client Id", value);
      }
    }

    /// <summary>
    /// Stored as plain text and shown unmasked, because this property lacks the
    /// PasswordPropertyText attribute that FirewallPassword carries.
    /// </summary>
    private string _OAuthClientSecret="";
    [System.ComponentModel.DisplayName("OAuth Client Secret")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("OAuth")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The client secret assigned when you register your application with an OAuth authorization server.")]
    public string OAuthClientSecret {
      get {
        string val = _OAuthClientSecret;
        return val;
      }
      set {
        _OAuthClientSecret = value;
        this.SetValue("OAuth Client Secret", value);
      }
    }

    /// <summary>
    /// Held as a string although it describes a number of seconds, so no numeric check happens
    /// here.
    /// </summary>
    private string _OAuthExpiresIn="";
    [System.ComponentModel.DisplayName("OAuth Expires In")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("OAuth")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The lifetime in seconds of the OAuth AccessToken.")]
    public string OAuthExpiresIn {
      get {
        string val = _OAuthExpiresIn;
        return val;
      }
      set {
        _OAuthExpiresIn = value;
        this.SetValue("OAuth Expires In", value);
      }
    }

    /// <summary>
    /// Choice list of "CODE" and "PASSWORD"; the default "CODE" matches the attribute text.
    /// </summary>
    private string _OAuthGrantType="CODE";
    [System.ComponentModel.TypeConverterAttribute(typeof(SalesforceConnectionStringBuilderConverter))]
    [System.ComponentModel.DisplayName("OAuth Grant Type")]
    [System.ComponentModel.DefaultValue("CODE")]
    [CandidateValue("CODE,PASSWORD")]
    [System.ComponentModel.Category("OAuth")]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The grant type for the OAuth flow.")]
    public string OAuthGrantType {
      get {
        string val = _OAuthGrantType;
        return val;
      }
      set {
        _OAuthGrantType = value;
        this.SetValue("OAuth Grant Type", value);
      }
    }

    /// <summary>
    /// MultilineStringEditor lets a designer enter a value that spans several lines, and the whole
    /// text is stored as one value.
    /// </summary>
    private string _OAuthJWTCert="";
    [System.ComponentModel.DisplayName("OAuth JWT Cert")]
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Category("JWT OAuth")]
    [System.ComponentModel.Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [System.ComponentModel.RefreshPropertiesAttribute(RefreshProperties.All)]
    [System.ComponentModel.Description("The JWT Certificate store.")]
    public string OAuthJWTCert {
      get {
        string val = _OAuthJWTCert;
        return val;
      }
      set {
        _OAuthJWTCert = value;
        this.SetValue("OAuth JWT Cert", value);
      }
    }

    /// <summary>
    /// Backing fields in the same default-in-initializer style as the properties above, for example
    /// _PoolMaxSize 100, _PoolMinSize 1 and _ProxyPort 80.
    /// </summary>
    private string _OAuthJWTCertPassword="";
    /// <summary>
    /// Defaults to "*" rather than to empty text.
    /// </summary>
    private string _OAuthJWTCertSubject="*";
    private string _OAuthJWTCertType="";
    private string _OAuthJWTIssuer="";
    private string _OAuthJWTSubject="";
    private string _OAuthRefreshToken="";
    private string _OAuthServerURL="";
    /// <summary>
    /// Another literal %APPDATA% path, left unexpanded by this class.
    /// </summary>
    private string _OAuthSettingsLocation="%APPDATA%\\CData\\Salesforce Data Provider\\Salesforce_OAuthSettings.txt";
    private string _OAuthTokenTimestamp="";
    private string _OAuthVerifier="";
    private bool _Offline=false;
    private string _Other="";
    /// <summary>
    /// No initializer, so this string starts as null rather than "". The same holds for _Tables,
    /// _User and _Verbosity, and a check for an empty string does not match them.
    /// </summary>
    private string _Password;
    private int _PoolIdleTimeout=60;
    private int _PoolMaxSize=100;
    private int _PoolMinSize=1;
    private int _PoolWaitTime=60;
    private string _ProxyAuthScheme="NONE";
    private bool _ProxyAutoDetect=false;
    private string _ProxyExceptions="";
    private string _ProxyPassword="";
    private int _ProxyPort=80;
    private string _ProxyServer="";
    private string _ProxySSLType="AUTO";
    private string _ProxyUser="";
    private string _PseudoColumns="";
    private bool _Readonly=false;
    /// <summary>
    /// Defaults to empty text like most string fields here.
    /// </summary>
    private string _RTK="";
    private string _SecurityToken="";
    /// <summary>
    /// One of the few bool defaults that start true, along with _SupportEnhancedSQL.
    /// </summary>
    private bool _ServerSideAggregation=true;
    /// <summary>
    /// Text with a unit suffix, "30m", rather than a plain number.
    /// </summary>
    private string _SessionTimeout="30m";
    private bool _SkipFormulaFields=false;
    private string _SSLServerCert="";
    private string _SSOExchangeUrl="";
    private string _SSOLoginURL="";
    private string _SSOProperties="";
    private bool _SupportEnhancedSQL=true;
    private string _Tables;
    /// <summary>
    /// No initializer, so _Timeout starts at 0, and _UseBulkAPI and _UseConnectionPooling below
    /// start false.
    /// </summary>
    private int _Timeout;
    private bool _UseBulkAPI;
    private bool _UseConnectionPooling;
    private bool _UseDisplayNames=false;
    private string _User;
    private bool _UseSandbox=false;
    private string _Verbosity;
    /// <summary>
    /// Initialized to empty text, unlike _Tables just above it, which starts null.
    /// </summary>
    private string _Views="";
    /// <summary>
    /// Starts false, like the other bool fields that have explicit initializers.
    /// </summary>
    private bool _WaitForBulkResults=false;

  }
}
