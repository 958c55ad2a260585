namespace System.Data.CData.Salesforce
{
  using System.Collections;
  using System.Collections.Generic;
  using System.Data.Common;
  using SalesforceConnector;

  /// <summary>
  /// The base of the provider's connection: the connection string, the settings handed to the
  /// native connection, and Open, Close, GetSchema and TestConnection on the native connection.
  /// Open runs the licence check before the native connection connects.
  /// </summary>
  public abstract class ProviderConnectionBase : DbConnection
  {
    internal string connectionString = "";
    internal ConnectionSettingsTable _connectionSettings = new ConnectionSettingsTable();
    internal IAuditContext _dataConnection;
    internal LogEventHandler _log;
    internal SyncTransformEventHandler _syncTransformSchema;
    internal SyncTransformEventHandler _syncTransformRow;

    internal abstract DbConnectionStringBuilder ConnString { get; }

    internal abstract IAuditContext DataConnection { get; }

    internal abstract void Initialize();

    public override void Open()
    {
      // Initialize runs only while there is no native connection. Later Opens reuse it.
      if (_dataConnection == null)
        Initialize();
      // The licence check comes before Connect, so the native connection connects only after the
      // check returns.
      SalesforceConnection connection = this as SalesforceConnection;
      if (connection != null)
        connection.ValidateRuntimeLicense();
      ((NativeConnection)_dataConnection).Connect();
    }

    public override void Close()
    {
      if (_dataConnection != null)
        ((NativeConnection)_dataConnection).Disconnect();
    }

    /// <summary>
    /// The native connection is dropped after closing, so the next Open calls Initialize again.
    /// </summary>
    internal void Disconnect()
    {
      Close();
      _dataConnection = null;
    }

    internal Hashtable LastResult()
    {
      // Before Initialize this gives an empty table rather than null.
      return _dataConnection == null ? new Hashtable() : ((NativeConnection)_dataConnection).LastResult;
    }

    internal void testConnection()
    {
      Open();
      ((NativeConnection)_dataConnection).TestConnection();
    }

    internal DataTable LoadSchema(string collection, string[] restrictions)
    {
      // The connection is opened on demand and left open.
      if (State != ConnectionState.Open)
        Open();
      return ((NativeConnection)_dataConnection).GetSchema(collection, restrictions);
    }

    internal string LookupConfig(ConfigString config)
    {
      // A value given in the config is written to the native connection and returned. Otherwise
      // the connection's own value is read.
      if (config.Value != null)
      {
        DataConnection.SetConnectionProperty(config.Name, config.Value);
        return config.Value;
      }
      return DataConnection.GetConnectionProperty(config.Name);
    }
  }
}
