using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// A SQL statement or stored procedure call on a HubSpotConnection; the connection's data
  /// connection runs it.
  /// </summary>
  public sealed class HubSpotCommand : DbCommand, ICloneable {
    private HubSpotConnection connection;
    private readonly HubSpotParameterCollection parameters = new HubSpotParameterCollection();
    private string commandText;

    public HubSpotCommand() : this("", null) {
    }

    public HubSpotCommand(string commandText, HubSpotConnection connection) {
      // Null text is stored as an empty string, so CommandText never returns null.
      this.commandText = commandText ?? "";
      this.connection = connection;
    }

    public override string CommandText { get { return commandText; } set { commandText = value ?? ""; } }
    public override int CommandTimeout { get; set; } = 60;
    public override CommandType CommandType { get; set; } = CommandType.Text;
    public override bool DesignTimeVisible { get; set; }
    public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.None;

    public new HubSpotConnection Connection {
      get { return connection; }
      set { connection = value; }
    }

    protected override DbConnection DbConnection {
      get { return connection; }
      set { connection = (HubSpotConnection)value; }
    }

    public new HubSpotParameterCollection Parameters {
      get { return parameters; }
    }

    protected override DbParameterCollection DbParameterCollection {
      get { return parameters; }
    }

    protected override DbTransaction DbTransaction { get; set; }

    public override void Cancel() {
    }

    public override void Prepare() {
    }

    protected override DbParameter CreateDbParameter() {
      return new HubSpotParameter();
    }

    public object Clone() {
      // Parameters are copied by name and value only, so DbType, Direction and the other settings
      // take their defaults in the copy. CommandTimeout is not carried over.
      HubSpotCommand copy = new HubSpotCommand(commandText, connection);
      copy.CommandType = CommandType;
      foreach (HubSpotParameter p in parameters)
        copy.parameters.Add(p.ParameterName, p.Value);
      return copy;
    }

    private DataTable Run() {
      // Both checks run before any parameter is read, so an unusable connection fails before the
      // data connection is called.
      if (connection == null)
        throw new InvalidOperationException("The command has no connection.");
      if (connection.State != ConnectionState.Open)
        throw new InvalidOperationException("The connection is not open.");
      Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
      // Names bind without a leading @ and regardless of case, so @Id and id are the same key. A
      // later parameter with that name overwrites an earlier one, and a null name binds under the
      // empty key.
      foreach (HubSpotParameter p in parameters)
        values[(p.ParameterName ?? "").TrimStart('@')] = p.Value;
      string text = commandText;
      // A stored procedure is sent as a statement, so MyProc becomes "EXECUTE MyProc".
      if (CommandType == CommandType.StoredProcedure)
        text = "EXECUTE " + commandText;
      try {
        return connection.DataConnection.Execute(text, values);
      } catch (DbException) {
        throw;
      } catch (Exception ex) {
        throw CDataException.CreateException(ex);
      }
    }

    public new HubSpotDataReader ExecuteReader() {
      return ExecuteReader(CommandBehavior.Default);
    }

    public new HubSpotDataReader ExecuteReader(CommandBehavior behavior) {
      // The whole result is already in memory when the reader is returned.
      return new HubSpotDataReader(Run());
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
      return ExecuteReader(behavior);
    }

    public override int ExecuteNonQuery() {
      DataTable table = Run();
      // -1 when the result carries no RecordsAffected entry, the usual ADO.NET value for an
      // unknown count.
      return table.ExtendedProperties.ContainsKey("RecordsAffected") ? (int)table.ExtendedProperties["RecordsAffected"] : -1;
    }

    public override object ExecuteScalar() {
      DataTable table = Run();
      // Null when the result has no rows or no columns. Otherwise this is the first column of the
      // first row.
      return table.Rows.Count == 0 || table.Columns.Count == 0 ? null : table.Rows[0][0];
    }
  }
}
