using System.Collections;
using System.Data.Common;
using EvdeFen.Sql;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// Base of the provider's connection: the connection string and the properties collected from
  /// it, the data connection that does the work, logging and the shared Open/Close, schema, test
  /// and config paths.
  /// </summary>
  public abstract class CDataConnection : DbConnection {
    public delegate void LogEventHandler(object sender, LogEventArgs e);

    public class LogEventArgs : EventArgs {
      public LogEventArgs(int level, string message) {
        Level = level;
        Message = message;
      }

      public int Level { get; private set; }
      public string Message { get; private set; }
    }

    internal string con_string;
    internal ConnectionPropertySet connection_properties = new ConnectionPropertySet();
    internal DataConnection data_connection;
    internal LogEventHandler log_event;
    internal Delegate sync_transform_schema;
    internal Delegate sync_transform_row;

    internal abstract DbConnectionStringBuilder ConnString { get; }

    internal abstract DataConnection DataConnection { get; }

    internal abstract void Initialize();

    /// <summary>The connection string of an open connection cannot change.</summary>
    internal void CheckOpen() {
      if (State == ConnectionState.Open)
        throw new InvalidOperationException("The connection string cannot be changed while the connection is open.");
    }

    /// <summary>
    /// Builds the data connection when there is none, checks the licence and connects. A refused
    /// licence leaves the connection closed.
    /// </summary>
    public override void Open() {
      if (data_connection == null)
        Initialize();
      if (log_event != null)
        data_connection.SetLogListener(OnLog);
      HubSpotConnection own = this as HubSpotConnection;
      if (own != null)
        own.ValidateRuntimeLicense();
      data_connection.Open();
      if (CStringSupport.EqualsIgnoreCase(data_connection.GetConnectionProperty("UseConnectionPooling"), "true"))
        Common.PoolManager.GetInstance().Add(con_string, ConnString);
    }

    public override void Close() {
      if (data_connection != null && data_connection.IsOpen)
        data_connection.Close();
    }

    protected override void Dispose(bool disposing) {
      if (disposing)
        Close();
      base.Dispose(disposing);
    }

    private void OnLog(int level, string message) {
      LogEventHandler handler = log_event;
      if (handler != null)
        handler(this, new LogEventArgs(level, message));
    }

    internal Hashtable GetLastResultCore() {
      return data_connection == null ? new Hashtable() : data_connection.GetLastResult();
    }

    /// <summary>Opens the connection when it is closed and makes the data connection's test call.</summary>
    internal void TestConnectionCore() {
      if (State != ConnectionState.Open)
        Open();
      DataConnection.TestConnection();
    }

    /// <summary>A name=value setting is stored; a bare name reads the value back.</summary>
    internal string GetOrSetConfig(CData.ConfigurationSetting setting) {
      if (setting.IsSet) {
        SetConfigValue(setting.Name, setting.Value);
        return "OK";
      }
      object value = connection_properties.Get(CStringSupport.ToLower(setting.Name));
      return value == null ? null : Convert.ToString(value);
    }

    private void SetConfigValue(string name, string value) {
      connection_properties.Set(CStringSupport.ToLower(name), value);
      if (data_connection != null)
        data_connection.SetConnectionProperty(CStringSupport.ToLower(name), value);
    }

    internal DataTable GetSchemaTable(string collection, string[] restrictions) {
      if (State != ConnectionState.Open)
        Open();
      return DataConnection.GetSchema(collection, restrictions);
    }
  }
}
