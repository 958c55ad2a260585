using System.Collections;
using System.Data.Common;
using EvdeFen.Sql;

namespace System.Data.CData.OData {
  /// <summary>
  /// Base of the provider's connection: the connection string and the properties collected from
  /// it, the implementation that does the work, logging and the shared Open/Close, schema, scalar
  /// and config paths.
  /// </summary>
  public abstract class CDataConnection : rds210v.ce {
    public delegate void LogEventHandler(object sender, LogEventArgs e);

    public class LogEventArgs : EventArgs {
      public LogEventArgs(int level, string message) {
        Level = level;
        Message = message;
      }

      public int Level { get; private set; }
      public string Message { get; private set; }
    }

    internal string connectionString;
    internal ConnectionProperties connectionProperties = new ConnectionProperties();
    internal ConnectionImplementation connectionImplementation;
    internal Delegate syncTransformSchema;
    internal Delegate syncTransformRow;
    internal LogEventHandler LogRaised;

    internal abstract DbConnectionStringBuilder ConnString { get; }

    internal abstract ConnectionImplementation DataConnection { get; }

    internal abstract void Initialize();

    /// <summary>
    /// Builds the implementation when there is none, checks the licence and connects. A refused
    /// licence leaves the connection closed.
    /// </summary>
    public override void Open() {
      if (connectionImplementation == null)
        Initialize();
      if (LogRaised != null)
        connectionImplementation.setLogListener(OnLog);
      ODataConnection own = this as ODataConnection;
      if (own != null)
        own.validateLicense();
      connectionImplementation.open();
      if (StringExtensions.equalsIgnoreCase(connectionImplementation.GetConnectionProperty("UseConnectionPooling"), "true"))
        CDataODataConnectionPool.getInstance().add(connectionString, ConnString);
    }

    public override void Close() {
      if (connectionImplementation != null && connectionImplementation.IsOpen())
        connectionImplementation.close();
    }

    protected override void Dispose(bool disposing) {
      if (disposing)
        Close();
      base.Dispose(disposing);
    }

    private void OnLog(int level, string message) {
      LogEventHandler handler = LogRaised;
      if (handler != null)
        handler(this, new LogEventArgs(level, message));
    }

    /// <summary>Commit of the current transaction (ODataTransaction.Commit).</summary>
    internal void d() {
      if (connectionImplementation != null)
        connectionImplementation.commitTransaction();
    }

    /// <summary>Rollback of the current transaction (ODataTransaction.Rollback).</summary>
    internal void H() {
      if (connectionImplementation != null)
        connectionImplementation.rollbackTransaction();
    }

    internal Hashtable getStatistics() {
      return connectionImplementation == null ? new Hashtable() : connectionImplementation.getStatistics();
    }

    /// <summary>Runs SYS_CONNECT (the TestConnection path); opens the connection first.</summary>
    internal object executeScalar() {
      if (State != ConnectionState.Open)
        Open();
      return DataConnection.testConnection();
    }

    /// <summary>Each name=value of the config text is set on the implementation; returns "OK".</summary>
    internal string executeConfig(ConfigParser parser) {
      Setting s;
      while ((s = parser.next()) != null)
        DataConnection.SetConnectionProperty(StringExtensions.getStaticPropertyName(s.key), s.value);
      return "OK";
    }

    internal DataTable getSchemaCollection(string collection, string[] restrictions) {
      if (State != ConnectionState.Open)
        Open();
      return DataConnection.getSchema(collection, restrictions);
    }
  }
}
