using System.Collections;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// The connection-independent half of a data connection: its properties, open state, log
  /// listener and last result. It is the connection (CC) that the part's handlers read their
  /// settings through; a source's data connection adds the calls to its service.
  /// </summary>
  internal abstract class DataConnection : dho210N.CC {
    /// <summary>
    /// Static: one factory for every connection in the process, null until UseTokenStoreFactory is
    /// called.
    /// </summary>
    private static TokenStoreFactoryWrapper tokenStoreFactory;
    protected Action<int, string> logListener;
    protected SchemaDefinitionList schemaDefinition;
    protected Hashtable lastResult = new Hashtable();
    private readonly string uri;

    protected DataConnection(string uri) {
      this.uri = uri;
    }

    public static void UseTokenStoreFactory(TokenStoreFactoryWrapper factory) {
      tokenStoreFactory = factory;
    }

    internal static TokenStoreFactoryWrapper TokenStoreFactory {
      get { return tokenStoreFactory; }
    }

    public bool IsOpen { get; protected set; }

    /// <summary>Rows a trial licence may read (the SELECT results are cut to it); never set while no licence passes.</summary>
    public int TrialRowsLimit { get; set; } = -1;

    /// <summary>
    /// Read from "Timeout"; 60 when absent or not an integer.
    /// </summary>
    public int ConnectionTimeout {
      get { return GetConnectionPropertyInt("Timeout", 60); }
    }

    public void SetConnectionProperties(ConnectionPropertySet set) {
      foreach (string key in set.Keys) {
        object value = set.Get(key);
        // Values are stored as invariant-culture strings, so 1.5 stays "1.5" under a comma-decimal
        // locale; null stays null.
        properties[key] = value == null ? null : Convert.ToString(value, Globalization.CultureInfo.InvariantCulture);
      }
    }

    public override void SetConnectionProperty(string name, string value) {
      // An eight-character "_modify_" prefix is dropped, so "_modify_Timeout" sets Timeout.
      properties[name.StartsWith("_modify_") ? name.Substring(8) : name] = value;
    }

    public int GetConnectionPropertyInt(string name, int defaultValue) {
      int value;
      // Absent, empty or unparsable values give defaultValue without an exception.
      return int.TryParse(GetConnectionProperty(name), out value) ? value : defaultValue;
    }

    public bool GetConnectionPropertyBool(string name, bool defaultValue) {
      bool value;
      // bool.TryParse accepts only "true" or "false" in any case, so "1" or "yes" give
      // defaultValue.
      return bool.TryParse(GetConnectionProperty(name), out value) ? value : defaultValue;
    }

    public void SetLogListener(Action<int, string> listener) {
      logListener = listener;
    }

    protected void Log(int level, string message) {
      // Copied to a local so a concurrent SetLogListener(null) cannot clear it between the check
      // and the call.
      Action<int, string> listener = logListener;
      if (listener != null)
        listener(level, message);
      // Written to Logfile as well when it is set, with or without a listener.
      string file = GetConnectionProperty("Logfile");
      if (!string.IsNullOrEmpty(file))
        Logger.GetLoggerInstance(file).WriteLog(level, message);
    }

    public void SetSchemaDefinition(SchemaDefinitionList definition) {
      schemaDefinition = definition;
    }

    public override string GetCatalogName() {
      return HubSpotDriverInfo.dataSource;
    }

    /// <summary>
    /// Always returns the default given; the option is not consulted.
    /// </summary>
    public bool GetDbMetaData(DbOptions option, bool defaultValue) {
      return defaultValue;
    }

    /// <summary>
    /// Does nothing, like Commit; the isolation level is ignored.
    /// </summary>
    public void BeginTransaction(int isolationLevel) {
    }

    public void Commit() {
    }

    public Hashtable GetLastResult() {
      // Hashtable.Clone is shallow: callers may add or remove keys without touching lastResult,
      // but the values are shared.
      return (Hashtable)lastResult.Clone();
    }

    public abstract void Open();

    public virtual void Close() {
      IsOpen = false;
    }

    public abstract void TestConnection();

    public abstract DataTable GetSchema(string collection, string[] restrictions);

    public abstract DataTable Execute(string sql, IDictionary<string, object> parameters);
  }
}
