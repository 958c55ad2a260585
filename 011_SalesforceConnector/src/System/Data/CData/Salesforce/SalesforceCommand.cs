namespace System.Data.CData.Salesforce
{
  using System.Data.Common;
  using SalesforceConnector;

  /// <summary>
  /// A SQL statement run on a SalesforceConnection: the native connection turns it into the
  /// operation that serves it and the rows come back through a DataTable reader.
  /// </summary>
  public sealed class SalesforceCommand : DbCommand
  {
    private SalesforceConnection connection;
    private readonly SalesforceParameterCollection parameters = new SalesforceParameterCollection();

    public SalesforceCommand() : this("", null) { }

    public SalesforceCommand(string commandText, SalesforceConnection connection)
    {
      CommandText = commandText;
      this.connection = connection;
      CommandType = CommandType.Text;
      CommandTimeout = 60;
    }

    public override string CommandText { get; set; }
    public override int CommandTimeout { get; set; }
    public override CommandType CommandType { get; set; }
    public override bool DesignTimeVisible { get; set; }
    public override UpdateRowSource UpdatedRowSource { get; set; }

    protected override DbConnection DbConnection
    {
      get { return connection; }
      // Another DbConnection type throws InvalidCastException. null is accepted.
      set { connection = (SalesforceConnection)value; }
    }

    protected override DbParameterCollection DbParameterCollection { get { return parameters; } }

    protected override DbTransaction DbTransaction { get; set; }

    public override void Cancel() { }

    public override void Prepare() { }

    protected override DbParameter CreateDbParameter() { return new SalesforceParameter(); }

    private DataTable Run()
    {
      if (connection == null)
        throw new InvalidOperationException("The command has no connection.");
      // The connection is opened on demand and left open after the call.
      if (connection.State != ConnectionState.Open)
        connection.Open();
      // CommandType.StoredProcedure is passed on as a flag. Parameters go without their leading @.
      return ((NativeConnection)connection.DataConnection).ExecuteSql(CommandText, parameters.ToQueryParameters(), CommandType == CommandType.StoredProcedure);
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
      return Run().CreateDataReader();
    }

    public override int ExecuteNonQuery()
    {
      DataTable table = Run();
      // With an @affectedrows column, the count is the sum of its non-null values over all rows,
      // e.g. 2, null, 3 gives 5. Otherwise it is the row count.
      if (table.Columns.Contains("@affectedrows"))
      {
        int count = 0;
        foreach (DataRow row in table.Rows)
          if (row["@affectedrows"] != DBNull.Value)
            count += Convert.ToInt32(row["@affectedrows"]);
        return count;
      }
      return table.Rows.Count;
    }

    public override object ExecuteScalar()
    {
      DataTable table = Run();
      // This is the first column of the first row. With no rows or no columns it is null, not
      // DBNull.
      return table.Rows.Count > 0 && table.Columns.Count > 0 ? table.Rows[0][0] : null;
    }
  }
}
