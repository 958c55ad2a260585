/*
 * Keeps a connection string's settings in two places: as typed backing fields, and as string
 * entries in the base DbConnectionStringBuilder dictionary. Every named property setter writes its
 * field and then copies the value into the base dictionary under its spaced display name through
 * SetValue. The indexer dispatches on the key through TryGetValue and TrySetValue, which strip
 * whitespace and lowercase the key first. Writes are converted to the property's type before
 * storing. Keys outside the named set are accepted only if they appear in a fixed lowercase list,
 * and their values live in a separate string dictionary. Clear and Remove restore the same
 * defaults that the DefaultValue attributes declare.
 */
namespace System.Data.CData.Access {
  using System;
  using System.Data.Common;
  using System.Text.RegularExpressions;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Drawing.Design;
  
  /// <summary>
  ///  Provides a simple way to create and manage the contents of connection strings used by the AccessConnection object.
  /// </summary>
  [TypeConverterAttribute(typeof(AccessConnectionStringBuilderPropertySorter))]
  [DefaultProperty("DataSource")]
  public class AccessConnectionStringBuilder : DbConnectionStringBuilder {
    
    /// <summary>
    /// Backing fields for the named properties. Getters read only these, while the base dictionary
    /// holds a string copy written by SetValue, so both must change together; every setter, Clear
    /// and Remove do this.
    /// </summary>
    private string _BrowsableSchemas;
    private int _ConnectionLifeTime;
    private string _DataSource;
    private string _Location;
    private string _Logfile;
    private string _LogModules;
    private int _MaxLogFileCount;
    private string _MaxLogFileSize;
    private int _MaxRows;
    private string _Other;
    private int _PoolIdleTimeout;
    private int _PoolMaxSize;
    private int _PoolMinSize;
    private int _PoolWaitTime;
    private bool _Readonly;
    private string _RTK;
    private bool _SupportEnhancedSQL;
    private string _Tables;
    private bool _UseConnectionPooling;
    private string _Verbosity;
    private string _Views;
    /// <summary>
    /// Values for accepted keys outside the named set, keyed by their lowercase, whitespace-free
    /// form. The dictionary is created on first use by UndocumentedProperties, and Clear sets it
    /// back to null, which drops every stored entry.
    /// </summary>
    private Dictionary<string,string> _undocumentedProperties;
    /// <summary>
    /// Cached result of GetDefaultUndocumentedPropertyList. It is filled on first access and never
    /// reset, because its contents never change.
    /// </summary>
    private List<string> _providerUndocumentedPropertyList;
    
    /// <summary>
    ///  Initializes a new instance of the AccessConnectionStringBuilder class.
    /// </summary>
    public AccessConnectionStringBuilder() : this("") {
    }
    
    /// <summary>
    /// Lazily built collection of the spaced display names returned by Keys. Its order is the order
    /// in which the ConnectionString getter emits named keys.
    /// </summary>
    private ReadOnlyCollection<string> _validKeyWords = null;
    /// <summary>
    /// Case-insensitive ordinal comparison used for every key match, so "DATA SOURCE" and "data
    /// source" are treated alike.
    /// </summary>
    private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;
    
    /// <summary>
    ///  Initializes a new instance of the <see cref='System.Data.CData.Access.AccessConnectionStringBuilder'/>
    ///  class. The provided connection string provides the data for the instance's
    ///  internal connection information.
    /// </summary>
    /// <param name='connString'>The basis for the object's internal connection information. Parsed into name/value pairs. Invalid combinations of keys produce an exception.</param>
    public AccessConnectionStringBuilder(string connString) {
        
        // Clear runs first so every backing field holds its default before the string is applied.
        // The parameterless constructor passes an empty string and relies on this call alone for
        // its defaults.
        Clear();
        // Routes the text through this class's ConnectionString setter, so an unknown key throws
        // the ArgumentException from InvalidKeyword during construction.
        ConnectionString = connString;
    }
    
    /// <summary>
    ///  Gets or sets the connection string associated with the <see cref='System.Data.CData.Access.AccessConnectionStringBuilder'/>.
    /// </summary>
    public string ConnectionString {
      // Builds the string from current state: named keys first in Keys order, then stored
      // undocumented keys in the order of the fixed list.
      get {
        StringBuilder builder = new StringBuilder();
        string propertyName;
        object value;
        foreach(string key in Keys) {
          // Keys holds spaced names such as "Data Source". Lowercasing gives "data source", which
          // is written to the output as is, while TryGetValue strips the space to find the
          // property.
          propertyName = key.ToLowerInvariant();
          // ShouldSerialize asks the base dictionary whether the key was stored. Only named
          // properties that were assigned are emitted, since each assignment stores a copy through
          // SetValue; properties still at their post-Clear defaults are omitted.
          if (ShouldSerialize(propertyName) && TryGetValue(propertyName, out value)) {
            // The value is read again through the indexer and formatted with the invariant
            // culture. For example, MaxRows set to 500 is written as key "max rows" with value
            // "500", and booleans as "True" or "False".
            builder.Append(propertyName, this[propertyName] == null ? null : Convert.ToString(this[propertyName], System.Globalization.CultureInfo.InvariantCulture));
          }
        }
        // Undocumented values are never stored in the base dictionary, so ShouldSerialize cannot
        // see them. This loop emits them separately, only those with a stored value, in the fixed
        // list's order.
        foreach(string key in ProviderUndocumentedPropertyList) {
          propertyName = key.ToLowerInvariant();
          if (UndocumentedProperties.ContainsKey(propertyName)) {
            builder.Append(propertyName, UndocumentedProperties[propertyName]);
          }
        }
        return builder.ToString();
      }
      set {
        // A null or empty string skips the parser and goes straight to the base class setter.
        if (String.IsNullOrEmpty(value)) {
          base.ConnectionString = value;
        }
        else {
          // The input is re-read by this parser and rebuilt pair by pair, so the base class parses
          // the rebuilt text instead of the raw input.
          CoreConnectionStringParser parser = new CoreConnectionStringParser(value);
          StringBuilder builder = new StringBuilder();
          CoreConnectionStringParser.Property prop;
          // Next returns null once no pairs remain, and pairs are appended in the order they
          // appear in the input.
          while((prop = parser.Next()) != null) {
            builder.Append(prop.key, prop.value);
          }
          // The base setter clears its state through the overridden Clear and assigns each parsed
          // pair through this class's indexer. Every key therefore passes through TrySetValue, and
          // an unknown key throws.
          base.ConnectionString = builder.ToString();
        }
      }
    }
    #region Properties
    /// <summary>
    /// The DisplayName text must match three other places: the key SetValue stores, the entry in
    /// Keys, and the name Remove accepts. The DefaultValue must match what Clear and Remove assign,
    /// so renaming a property or changing a default means editing all of them together.
    /// RefreshProperties.All asks a designer to re-query every property after a change.
    /// </summary>
    [DisplayName("Browsable Schemas"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Schema"), DescriptionAttribute("This property restricts the schemas reported to a subset of the available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC."), DefaultValueAttribute("")]
    public string BrowsableSchemas {
      get { string value = _BrowsableSchemas; return value; }
      set {
        _BrowsableSchemas = value;
        // Copying the value into the base dictionary is what makes ShouldSerialize true for this
        // key. The ConnectionString getter then includes it even when the assigned value equals
        // the default.
        SetValue("Browsable Schemas", value);
      }
    }
    
    [DisplayName("Connection Life Time"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("(0)"), DescriptionAttribute("The maximum lifetime of a connection in seconds. Once the time has elapsed, the connection object is disposed."), DefaultValueAttribute(0)]
    public int ConnectionLifeTime {
      get { int value = _ConnectionLifeTime; return value; }
      set {
        _ConnectionLifeTime = value;
        SetValue("Connection Life Time", value);
      }
    }
    
    [DisplayName("Data Source"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [MyBrowsableAttribute()]
    [Category("Database"), DescriptionAttribute("The full path and name of the MS Access database file."), DefaultValueAttribute(""), EditorAttribute(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
    public string DataSource {
      get { string value = _DataSource; return value; }
      set {
        _DataSource = value;
        SetValue("Data Source", value);
      }
    }
    
    /// <summary>
    /// The default is a literal path containing %APPDATA%. Nothing in this class expands the
    /// variable, so the stored and emitted value keeps the percent signs.
    /// </summary>
    [DisplayName("Location"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Schema"), DescriptionAttribute("A path to the directory that contains the schema files defining tables, views, and stored procedures."), DefaultValueAttribute("%APPDATA%\\CData\\Access Data Provider\\Schema"), EditorAttribute(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
    public string Location {
      get { string value = _Location; return value; }
      set {
        _Location = value;
        SetValue("Location", value);
      }
    }
    
    [DisplayName("Log Modules"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Logging"), DescriptionAttribute("Core modules to be included in the log file."), DefaultValueAttribute("")]
    public string LogModules {
      get { string value = _LogModules; return value; }
      set {
        _LogModules = value;
        SetValue("Log Modules", value);
      }
    }
    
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
    /// The property is typed int, so TrySetValue uses Convert.ToInt32, and text such as "ten"
    /// passed through the indexer throws a FormatException.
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
    /// Unlike the counts, this size stays a string such as "100MB", so no unit parsing or range
    /// check happens here.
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
    
    [DisplayName("Max Rows"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("(0)"), DescriptionAttribute("Limits the number of rows returned rows when no aggregation or group by is used in the query. This helps avoid performance issues at design time."), DefaultValueAttribute(-1)]
    public int MaxRows {
      get { int value = _MaxRows; return value; }
      set {
        _MaxRows = value;
        SetValue("Max Rows", value);
      }
    }
    
    [DisplayName("Other"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("(0)"), DescriptionAttribute("These hidden properties are used only in specific use cases."), DefaultValueAttribute("")]
    public string Other {
      get { string value = _Other; return value; }
      set {
        _Other = value;
        SetValue("Other", value);
      }
    }
    
    [DisplayName("Pool Idle Timeout"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("(0)"), DescriptionAttribute("The allowed idle time for a connection before it is closed."), DefaultValueAttribute(60)]
    public int PoolIdleTimeout {
      get { int value = _PoolIdleTimeout; return value; }
      set {
        _PoolIdleTimeout = value;
        SetValue("Pool Idle Timeout", value);
      }
    }
    
    [DisplayName("Pool Max Size"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("(0)"), DescriptionAttribute("The maximum connections in the pool."), DefaultValueAttribute(100)]
    public int PoolMaxSize {
      get { int value = _PoolMaxSize; return value; }
      set {
        _PoolMaxSize = value;
        SetValue("Pool Max Size", value);
      }
    }
    
    [DisplayName("Pool Min Size"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("(0)"), DescriptionAttribute("The minimum number of connections in the pool."), DefaultValueAttribute(1)]
    public int PoolMinSize {
      get { int value = _PoolMinSize; return value; }
      set {
        _PoolMinSize = value;
        SetValue("Pool Min Size", value);
      }
    }
    
    [DisplayName("Pool Wait Time"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("(0)"), DescriptionAttribute("The max seconds to wait for an available connection."), DefaultValueAttribute(60)]
    public int PoolWaitTime {
      get { int value = _PoolWaitTime; return value; }
      set {
        _PoolWaitTime = value;
        SetValue("Pool Wait Time", value);
      }
    }
    
    /// <summary>
    /// Boolean properties go through Convert.ToBoolean in TrySetValue. It accepts the text "true"
    /// or "false" in any case, but text such as "yes" or "1" throws a FormatException.
    /// </summary>
    [DisplayName("Readonly"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("(0)"), DescriptionAttribute("You can use this property to enforce read-only access to Access from the provider."), DefaultValueAttribute(false)]
    public bool Readonly {
      get { bool value = _Readonly; return value; }
      set {
        _Readonly = value;
        SetValue("Readonly", value);
      }
    }
    
    [DisplayName("RTK"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("(0)"), DescriptionAttribute("The runtime key used for licensing."), DefaultValueAttribute("")]
    public string RTK {
      get { string value = _RTK; return value; }
      set {
        _RTK = value;
        SetValue("RTK", value);
      }
    }
    
    /// <summary>
    /// The only boolean whose default is true: Clear and Remove set it back to true. A null value
    /// assigned through the indexer becomes false through Convert.ToBoolean.
    /// </summary>
    [DisplayName("Support Enhanced SQL"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("(0)"), DescriptionAttribute("This property enhances SQL functionality beyond what can be supported through the API directly, by enabling in-memory client-side processing."), DefaultValueAttribute(true)]
    public bool SupportEnhancedSQL {
      get { bool value = _SupportEnhancedSQL; return value; }
      set {
        _SupportEnhancedSQL = value;
        SetValue("Support Enhanced SQL", value);
      }
    }
    
    [DisplayName("Tables"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Schema"), DescriptionAttribute("This property restricts the tables reported to a subset of the available tables. For example, Tables=TableA,TableB,TableC."), DefaultValueAttribute("")]
    public string Tables {
      get { string value = _Tables; return value; }
      set {
        _Tables = value;
        SetValue("Tables", value);
      }
    }
    
    [DisplayName("Use Connection Pooling"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("(0)"), DescriptionAttribute("This property enables connection pooling."), DefaultValueAttribute(false)]
    public bool UseConnectionPooling {
      get { bool value = _UseConnectionPooling; return value; }
      set {
        _UseConnectionPooling = value;
        SetValue("Use Connection Pooling", value);
      }
    }
    
    /// <summary>
    /// Kept as text with default "1". A number assigned through the indexer is stored in its string
    /// form, so 3 becomes "3".
    /// </summary>
    [DisplayName("Verbosity"), RefreshPropertiesAttribute(RefreshProperties.All)]
    [Category("Logging"), DescriptionAttribute("The verbosity level that determines the amount of detail included in the log file."), DefaultValueAttribute("1")]
    public string Verbosity {
      get { string value = _Verbosity; return value; }
      set {
        _Verbosity = value;
        SetValue("Verbosity", value);
      }
    }
    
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
    /// Reads dispatch through TryGetValue, so any whitespace or case variant of a known key works.
    /// For example, "MAXROWS" and "Max Rows" both return MaxRows as a boxed int.
    /// </summary>
    public override object this[string key] {
      get {
        object value = null;
        if (TryGetValue(key, out value)) {
            return value;
        }
        else {
            // An unknown key throws ArgumentException rather than returning null. A key from the
            // fixed undocumented list that was never set returns null instead of throwing.
            throw InvalidKeyword(key);
        }
      }
      set {
        // Conversion failures inside TrySetValue surface as the exceptions of the Convert methods,
        // not as a false result. Only an unrecognised key reaches this throw.
        bool value_set = TrySetValue(key, value);
        if (!value_set) {
            throw InvalidKeyword(key);
        }
      }
    }
    
    /// <summary>
    /// The defaults here must stay in step with Remove and the DefaultValue attributes. After this
    /// call ShouldSerialize is false for every key and no undocumented values remain, so the
    /// ConnectionString getter emits no pairs.
    /// </summary>
    public override void Clear() {
      _BrowsableSchemas = "";
      _ConnectionLifeTime = 0;
      _DataSource = "";
      _Location = "%APPDATA%\\CData\\Access Data Provider\\Schema";
      _Logfile = "";
      _LogModules = "";
      _MaxLogFileCount = -1;
      _MaxLogFileSize = "100MB";
      _MaxRows = -1;
      _Other = "";
      _PoolIdleTimeout = 60;
      _PoolMaxSize = 100;
      _PoolMinSize = 1;
      _PoolWaitTime = 60;
      _Readonly = false;
      _RTK = "";
      _SupportEnhancedSQL = true;
      _Tables = "";
      _UseConnectionPooling = false;
      _Verbosity = "1";
      _Views = "";
      // Setting the field to null rather than emptying it lets UndocumentedProperties create a
      // fresh dictionary on the next access.
      _undocumentedProperties = null;
      base.Clear();
    }
    
    /// <summary>
    /// Returns only the spaced display names of the named properties, never the undocumented keys
    /// or the no-space aliases. Every call after the first returns the same read-only collection.
    /// </summary>
    public override ICollection Keys {
      get {
        if (_validKeyWords == null) {
          List<string> list = new List<string>();
          list.Add("Browsable Schemas");
          list.Add("Connection Life Time");
          list.Add("Data Source");
          list.Add("Location");
          list.Add("Logfile");
          list.Add("Log Modules");
          list.Add("Max Log File Count");
          list.Add("Max Log File Size");
          list.Add("Max Rows");
          list.Add("Other");
          list.Add("Pool Idle Timeout");
          list.Add("Pool Max Size");
          list.Add("Pool Min Size");
          list.Add("Pool Wait Time");
          list.Add("Readonly");
          list.Add("RTK");
          list.Add("Support Enhanced SQL");
          list.Add("Tables");
          list.Add("Use Connection Pooling");
          list.Add("Verbosity");
          list.Add("Views");
          _validKeyWords = new ReadOnlyCollection<string>(list.ToArray());
        }
        return _validKeyWords;
      }
    }
    
    /// <summary>
    /// A key is removed only when it equals a spaced display name, ignoring case, and the base
    /// dictionary actually held it; the matching field then returns to its default. Anything else
    /// gives false and leaves the fields untouched, including "MaxRows" without the space,
    /// undocumented keys and keys never assigned since the last Clear.
    /// </summary>
    public override bool Remove(string key) {
      if (_comparer.Compare(key, "Browsable Schemas") == 0 && base.Remove(key)) {
          _BrowsableSchemas = "";
          return true;
      }
      if (_comparer.Compare(key, "Connection Life Time") == 0 && base.Remove(key)) {
          _ConnectionLifeTime = 0;
          return true;
      }
      if (_comparer.Compare(key, "Data Source") == 0 && base.Remove(key)) {
          _DataSource = "";
          return true;
      }
      if (_comparer.Compare(key, "Location") == 0 && base.Remove(key)) {
          _Location = "%APPDATA%\\CData\\Access Data Provider\\Schema";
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
      if (_comparer.Compare(key, "Other") == 0 && base.Remove(key)) {
          _Other = "";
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
      if (_comparer.Compare(key, "Readonly") == 0 && base.Remove(key)) {
          _Readonly = false;
          return true;
      }
      if (_comparer.Compare(key, "RTK") == 0 && base.Remove(key)) {
          _RTK = "";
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
      if (_comparer.Compare(key, "Use Connection Pooling") == 0 && base.Remove(key)) {
          _UseConnectionPooling = false;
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
      // Reached for unknown keys, for the no-space aliases, for undocumented keys and for named
      // keys that were not stored.
      return false;
    }
    
    /// <summary>
    /// Accepts each named key in two spellings, ignoring case: without spaces, and as the spaced
    /// display name. For single-word names both comparisons use the same text.
    /// </summary>
    public override bool ContainsKey(string keyword) {
      if (_comparer.Compare(keyword, "BrowsableSchemas") == 0 || _comparer.Compare(keyword, "Browsable Schemas") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "ConnectionLifeTime") == 0 || _comparer.Compare(keyword, "Connection Life Time") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "DataSource") == 0 || _comparer.Compare(keyword, "Data Source") == 0) {
          return true;
      }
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
      if (_comparer.Compare(keyword, "Other") == 0 || _comparer.Compare(keyword, "Other") == 0) {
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
      if (_comparer.Compare(keyword, "Readonly") == 0 || _comparer.Compare(keyword, "Readonly") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "RTK") == 0 || _comparer.Compare(keyword, "RTK") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "SupportEnhancedSQL") == 0 || _comparer.Compare(keyword, "Support Enhanced SQL") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Tables") == 0 || _comparer.Compare(keyword, "Tables") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "UseConnectionPooling") == 0 || _comparer.Compare(keyword, "Use Connection Pooling") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Verbosity") == 0 || _comparer.Compare(keyword, "Verbosity") == 0) {
          return true;
      }
      if (_comparer.Compare(keyword, "Views") == 0 || _comparer.Compare(keyword, "Views") == 0) {
          return true;
      }
      // Falls back to the base dictionary, which this class fills only through SetValue.
      return base.ContainsKey(keyword);
    }
    
    /// <summary>
    /// Builds the exception but does not throw it, so callers write "throw InvalidKeyword(key)".
    /// The message quotes the key as the caller passed it, before whitespace removal.
    /// </summary>
    private Exception InvalidKeyword(string keyword) {
      return new ArgumentException(String.Format(System.Globalization.CultureInfo.CurrentCulture, "Keyword not supported: '{0}'", keyword));
    }
    
    /// <summary>
    /// Stores the string form of a typed value in the base dictionary under the spaced display
    /// name. Convert.ToString here uses the current culture, unlike the invariant formatting in the
    /// ConnectionString getter, and null stays null.
    /// </summary>
    private void SetValue(string key, object value) {
      base[key] = (value == null ? null : Convert.ToString(value));
    }
    
    /// <summary>
    /// Tests the normalized key against the named properties in turn, then the fixed undocumented
    /// list, then the "_persist_" prefix; the first match wins. For example, "Pool Wait Time"
    /// becomes "poolwaittime" and returns PoolWaitTime as a boxed int.
    /// </summary>
    public override bool TryGetValue(string key, out object value) {
      // Removes every run of whitespace and lowercases the result. A null key throws
      // ArgumentNullException from Regex.Replace before any comparison.
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      value = null;
      if (_comparer.Compare(key, "browsableschemas") == 0) {
        value = BrowsableSchemas;
        return true;
      }
      if (_comparer.Compare(key, "connectionlifetime") == 0) {
        value = ConnectionLifeTime;
        return true;
      }
      if (_comparer.Compare(key, "datasource") == 0) {
        value = DataSource;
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
      if (_comparer.Compare(key, "other") == 0) {
        value = Other;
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
      if (_comparer.Compare(key, "readonly") == 0) {
        value = Readonly;
        return true;
      }
      if (_comparer.Compare(key, "rtk") == 0) {
        value = RTK;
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
      if (_comparer.Compare(key, "useconnectionpooling") == 0) {
        value = UseConnectionPooling;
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
      // Membership in the list alone makes the key valid, so a listed key that was never set still
      // returns true with a null value. The test is exact because both the list entries and the
      // normalized key are lowercase without whitespace.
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
        // The key is already lowercased, so the prefix test ignores the caller's casing.
        // TrySetValue has no matching branch, so the indexer rejects writes to these keys, and
        // entries can only be added through UndocumentedProperties.
        if (UndocumentedProperties.ContainsKey(key)) {
          value = UndocumentedProperties[key];
        }
        return true;
      }
      return false;
    }
    
    /// <summary>
    /// Created on first access, so an instance that never uses undocumented keys keeps the field
    /// null. Internal visibility lets other code in the assembly read or add entries; those need
    /// lowercase keys without whitespace to be found by TryGetValue and the ConnectionString
    /// getter.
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
    /// Built on first access and kept for the life of the instance; Clear does not touch it.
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
    /// Each entry must be lowercase and free of whitespace, because the normalized key is matched
    /// with List.Contains, which is case-sensitive. The order here is the order in which the
    /// ConnectionString getter emits stored values. Named properties are tested before this list,
    /// so an entry spelled like a named key would never be reached.
    /// </summary>
    private static List<string> GetDefaultUndocumentedPropertyList() {
      return new List<string> {
          "allowloadlocalinfile", 
          "allowlocalinfile", 
          "allownormalizebitasbool", 
          "allowreadonlycolumnsinupdate", 
          "autocache", 
          "batchsize", 
          "booleanasbit", 
          "booleancolumnsize", 
          "cachecommandtimeout", 
          "cacheconnection", 
          "cachedriver", 
          "cachelocation", 
          "cachemetadata", 
          "cacheoptions", 
          "cacheprovider", 
          "cacheschema", 
          "cachestatusconnection", 
          "cachestatusprovider", 
          "cachetolerance", 
          "cachetransactionsize", 
          "charset", 
          "checkpromptmode", 
          "class", 
          "clientculture", 
          "connectonopen", 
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
          "defaultdomain", 
          "defaulttimestampscale", 
          "directquerylimit", 
          "disabletelemetry", 
          "driver", 
          "emptydatevalue", 
          "enabledscripttypes", 
          "enableforeignkeydetection", 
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
          "includedualtable", 
          "includesynonyms", 
          "invariantdecimalstring", 
          "jar", 
          "jdbcdriverclassname", 
          "jdbcurl", 
          "limitkeysize", 
          "logprefix", 
          "mapbiginttovarchar", 
          "maptoint", 
          "maptolongvarchar", 
          "maptowvarchar", 
          "maximumcolumnsize", 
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
          "offline", 
          "password", 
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
          "uppercaseidentifiers", 
          "url", 
          "usecacheinaccesslinkedmode", 
          "useinternalsecurityapi", 
          "user", 
          "username", 
          "validatestoredprocedureparameters", 
      };
    }
    
    /// <summary>
    /// Uses the same normalization and dispatch order as TryGetValue, but converts the value to
    /// each property's type before calling its setter, which then writes the field and the base
    /// dictionary. Returns false only for keys that are neither named nor in the fixed list.
    /// </summary>
    private bool TrySetValue(string key, object value) {
      key = regex.Replace(key, string.Empty).ToLowerInvariant();
      if (_comparer.Compare(key, "browsableschemas") == 0) {
        // Convert.ToString turns a null value into an empty string, so assigning null through the
        // indexer leaves "" in the field.
        BrowsableSchemas = Convert.ToString(value);
        return true;
      }
      if (_comparer.Compare(key, "connectionlifetime") == 0) {
        // Convert.ToInt32 accepts an int, a numeric string such as "30", or null, which gives 0.
        // Text such as "30s" throws FormatException, and values beyond the int range throw
        // OverflowException.
        ConnectionLifeTime = Convert.ToInt32(value);
        return true;
      }
      if (_comparer.Compare(key, "datasource") == 0) {
        DataSource = Convert.ToString(value);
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
      if (_comparer.Compare(key, "other") == 0) {
        Other = Convert.ToString(value);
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
      if (_comparer.Compare(key, "readonly") == 0) {
        Readonly = Convert.ToBoolean(value);
        return true;
      }
      if (_comparer.Compare(key, "rtk") == 0) {
        RTK = Convert.ToString(value);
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
      if (_comparer.Compare(key, "useconnectionpooling") == 0) {
        UseConnectionPooling = Convert.ToBoolean(value);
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
      // Undocumented values are stored as strings under the normalized key, replacing any earlier
      // value. They never reach the base dictionary, so ShouldSerialize and Remove do not see
      // them.
      if (ProviderUndocumentedPropertyList.Contains(key)) {
        if (UndocumentedProperties.ContainsKey(key)) {
          UndocumentedProperties[key] = Convert.ToString(value);
        }
        else {
          UndocumentedProperties.Add(key, Convert.ToString(value));
        }
        return true;
      }
      // Reaching here makes the indexer setter throw ArgumentException through InvalidKeyword.
      return false;
    }
    
    /// <summary>
    /// Matches each run of one or more whitespace characters, including tabs and newlines. It is
    /// shared by all instances; after lowercasing, it turns "Max  Log\tFile Count" into
    /// "maxlogfilecount".
    /// </summary>
    private static Regex regex = new Regex("\\s+");
  }
}
