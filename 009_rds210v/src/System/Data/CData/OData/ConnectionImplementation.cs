using System.Collections;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace System.Data.CData.OData {
  /// <summary>
  /// The part of a connection that runs after the licence check: the property set handed over by
  /// setOptions, open state, timeouts, the transaction flags, the row limit and logging. The
  /// service calls are in ODataConnectionImplementation.
  /// </summary>
  internal abstract class ConnectionImplementation {
    private static ReflectiveTokenStoreFactory tokenStoreFactory;

    /// <summary>
    /// Keys go through getStaticPropertyName and are compared ignoring case, so "timeout" and
    /// "Timeout" share one entry.
    /// </summary>
    protected readonly Dictionary<string, string> properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    protected readonly string prefix;
    protected bool isOpen;
    protected int isolationLevel;
    protected bool inTransaction;
    protected Action<int, string> logListener;
    protected SchemaDefinitionResolver schemaResolver;
    protected readonly Hashtable statistics = new Hashtable();

    /// <summary>Rows a query may return; -1 is no limit.</summary>
    public int FREE_ROW_LIMIT = -1;

    protected ConnectionImplementation(string prefix) {
      this.prefix = prefix;
    }

    public static void setTokenStoreFactory(ReflectiveTokenStoreFactory factory) {
      tokenStoreFactory = factory;
    }

    public void setOptions(IDictionary<string, object> options) {
      // Values are stored as invariant-culture strings, so 1.5 stays "1.5" under any culture. Null
      // stays null, and a later key overwrites an earlier one.
      foreach (KeyValuePair<string, object> kv in options)
        properties[StringExtensions.getStaticPropertyName(kv.Key)] = kv.Value == null ? null : Convert.ToString(kv.Value, Globalization.CultureInfo.InvariantCulture);
    }

    public string GetConnectionProperty(string name) {
      string v;
      return properties.TryGetValue(StringExtensions.getStaticPropertyName(name), out v) ? v : null;
    }

    public void SetConnectionProperty(string name, string value) {
      properties[StringExtensions.getStaticPropertyName(name)] = value;
    }

    public int GetIntProperty(string name, int defaultValue) {
      int v;
      // A missing or non-numeric value gives the default. For example, Timeout "abc" gives 60.
      return int.TryParse(GetConnectionProperty(name), out v) ? v : defaultValue;
    }

    public bool GetBoolProperty(string name, bool defaultValue) {
      string v = GetConnectionProperty(name);
      if (string.IsNullOrEmpty(v))
        return defaultValue;
      // Only "true", "yes" (any case) and "1" are true. Other non-empty text, such as "on", is
      // false rather than the default.
      return StringExtensions.equalsIgnoreCase(v, "true") || v == "1" || StringExtensions.equalsIgnoreCase(v, "yes");
    }

    /// <summary>Engine option; the provider sets none, so each reads as its default.</summary>
    public virtual bool Property(DbOptions option, bool defaultValue) {
      return defaultValue;
    }

    public bool IsOpen() {
      return isOpen;
    }

    public abstract void open();

    /// <summary>
    /// Closing also clears the transaction flag, with no rollback step.
    /// </summary>
    public virtual void close() {
      isOpen = false;
      inTransaction = false;
    }

    public int GetTimeout() {
      return GetIntProperty("Timeout", 60);
    }

    public string GetCatalogName() {
      return "CData";
    }

    public void setIsolationLevel(int level) {
      isolationLevel = level;
    }

    public void beginTransaction() {
      // These transaction methods only set flags; nothing else happens here.
      inTransaction = true;
    }

    public void commitTransaction() {
      inTransaction = false;
    }

    public void rollbackTransaction() {
      inTransaction = false;
    }

    public void setLogListener(Action<int, string> listener) {
      logListener = listener;
    }

    public void SetSchemaResolver(SchemaDefinitionResolver resolver) {
      schemaResolver = resolver;
    }

    protected void log(int level, string message) {
      // Copied once so that a concurrent setLogListener cannot null it between the test and the
      // call. Levels above Verbosity (default 1) are dropped.
      Action<int, string> l = logListener;
      if (l != null && level <= GetIntProperty("Verbosity", 1))
        l(level, message);
    }

    public Hashtable getStatistics() {
      // A shallow copy, so callers cannot change the stored counters through it.
      return (Hashtable)statistics.Clone();
    }

    public abstract object testConnection();

    public abstract DataTable getSchema(string collection, string[] restrictions);
  }
}
