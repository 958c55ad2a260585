namespace System.Data.CData.MySQL
{
  using System;
  using System.ComponentModel;
  using System.Data;
  using System.Data.Common;
  using EvdeFen.Sql;
  using ProviderMetadata;

  /// <summary>
  /// A SQL statement or stored procedure run on a MySQLConnection. The text and the parameters
  /// go to the engine connection's data access as a query and a parameter collection; the result
  /// comes back through MySQLDataReader.
  /// </summary>
  public class MySQLCommand : DbCommand, ICloneable
  {
    private MySQLConnection connection;
    private MySQLTransaction transaction;
    private readonly MySQLParameterCollection parameters = new MySQLParameterCollection();
    private string commandText = "";
    /// <summary>
    /// In seconds. CommandTimeout reports 30 until it is set.
    /// </summary>
    private int commandTimeout = 30;
    private CommandType commandType = CommandType.Text;
    private bool designTimeVisible = true;
    private UpdateRowSource updatedRowSource = UpdateRowSource.None;
    private IDataStatement statement;

    public MySQLCommand() : this("", null)
    {
    }

    public MySQLCommand(string commandText) : this(commandText, null)
    {
    }

    public MySQLCommand(string commandText, MySQLConnection connection)
    {
      // A null text is kept as "", so Execute reports it as uninitialized instead of failing on
      // null.
      this.commandText = commandText ?? "";
      this.connection = connection;
    }

    public MySQLCommand(string commandText, MySQLConnection connection, MySQLTransaction transaction) : this(commandText, connection)
    {
      this.transaction = transaction;
    }

    public override string CommandText
    {
      get { return commandText; }
      set { commandText = value ?? ""; }
    }

    /// <summary>
    /// In seconds; 0 waits without limit. A query still running when it ends is killed on the
    /// server (QueryKiller).
    /// </summary>
    public override int CommandTimeout
    {
      get { return commandTimeout; }
      set { commandTimeout = value; }
    }

    public override CommandType CommandType
    {
      get { return commandType; }
      set { commandType = value; }
    }

    public new MySQLConnection Connection
    {
      get { return connection; }
      set { connection = value; }
    }

    protected override DbConnection DbConnection
    {
      get { return connection; }
      // A DbConnection of another provider throws InvalidCastException here. Null passes through.
      set { connection = (MySQLConnection)value; }
    }

    public new MySQLParameterCollection Parameters
    {
      get { return parameters; }
    }

    protected override DbParameterCollection DbParameterCollection
    {
      get { return parameters; }
    }

    public new MySQLTransaction Transaction
    {
      get { return transaction; }
      set { transaction = value; }
    }

    protected override DbTransaction DbTransaction
    {
      get { return transaction; }
      // A DbTransaction of another provider throws InvalidCastException here. Null passes through.
      set { transaction = (MySQLTransaction)value; }
    }

    [DesignOnly(true), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(true), Browsable(false)]
    public override bool DesignTimeVisible
    {
      get { return designTimeVisible; }
      set { designTimeVisible = value; }
    }

    public override UpdateRowSource UpdatedRowSource
    {
      get { return updatedRowSource; }
      set { updatedRowSource = value; }
    }

    public override void Cancel()
    {
      // The field is copied first because Execute clears it in its finally. Nothing is cancelled
      // when no statement is running, and a cached result never sets it.
      IDataStatement running = statement;
      if (running != null && connection != null && connection.avf != null)
        connection.avf.GetDataAccess().CancelQuery(running);
    }

    protected override DbParameter CreateDbParameter()
    {
      return new MySQLParameter();
    }

    public new MySQLParameter CreateParameter()
    {
      return new MySQLParameter();
    }

    /// <summary>
    /// The statement is built at execute time, so nothing is done here.
    /// </summary>
    public override void Prepare()
    {
    }

    public override int ExecuteNonQuery()
    {
      IDataStatement executed;
      IResultSet resultSet = Execute(CommandBehavior.Default, out executed);
      try
      {
        // A null result counts as 0 rows.
        int rowsAffected = resultSet == null ? 0 : resultSet.GetRowsAffected();
        // Output parameters are read before the finally closes the result and the statement.
        ReadOutputParameters(resultSet);
        if (connection.avf != null)
          connection.avf.LastRowsAffected = rowsAffected;
        return rowsAffected;
      }
      finally
      {
        if (resultSet != null)
          resultSet.Close();
        if (executed != null)
          executed.Close();
      }
    }

    public override object ExecuteScalar()
    {
      // Disposing the reader closes the result and the statement. No row gives null; an SQL NULL
      // gives DBNull.
      using (DbDataReader reader = ExecuteReader(CommandBehavior.SingleRow))
      {
        return reader.Read() ? reader.GetValue(0) : null;
      }
    }

    public new MySQLDataReader ExecuteReader()
    {
      return (MySQLDataReader)base.ExecuteReader();
    }

    public new MySQLDataReader ExecuteReader(CommandBehavior behavior)
    {
      return (MySQLDataReader)base.ExecuteReader(behavior);
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
      IDataStatement executed;
      // The reader takes over the result and the statement and closes both in Close.
      IResultSet resultSet = Execute(behavior, out executed);
      return new MySQLDataReader(this, resultSet, executed, behavior);
    }

    /// <summary>
    /// Runs the command on the open connection and returns the engine's result, and the statement
    /// that the caller closes once the result is read (a failed statement is closed here).
    /// </summary>
    private IResultSet Execute(CommandBehavior behavior, out IDataStatement executed)
    {
      executed = null;
      // The checks run in this order. A command with neither connection nor text reports the
      // connection first.
      if (connection == null)
        throw new InvalidOperationException("The Connection property has not been initialized.");
      if (connection.State != ConnectionState.Open)
        throw new InvalidOperationException("The connection is not open.");
      if (string.IsNullOrEmpty(commandText))
        throw new InvalidOperationException("The CommandText property has not been initialized.");
      try
      {
        // Parsing is inside the try, so parse errors are translated like execution errors.
        SQLQuery query = BuildQuery();
        // A cached query is answered without a statement. executed stays null, and Cancel has
        // nothing to reach.
        if (query.GetQuery().GetCache() != null)
          return connection.avf.ExecuteCache(query.GetQuery().GetCache(), BuildParameters());
        IDataAccess dataAccess = connection.avf.GetDataAccess();
        IDataStatement current = dataAccess.CreateStatement(query);
        // The timeout is set before execution so that it covers the whole query.
        current.SetTimeout(commandTimeout);
        // Visible to Cancel only while ExecuteQuery runs.
        statement = current;
        try
        {
          IResultSet result = dataAccess.ExecuteQuery(current, BuildParameters(), (int)behavior);
          // Assigned only on success, so the caller never closes a statement that the catch below
          // has closed.
          executed = current;
          return result;
        }
        catch
        {
          current.Close();
          throw;
        }
        finally
        {
          // Cleared on success too. Once ExecuteQuery returns, Cancel no longer reaches the
          // statement, even while rows are still being read.
          statement = null;
        }
      }
      catch (Exception e)
      {
        // Every failure after the checks above goes through ErrorTranslator.I. The
        // InvalidOperationExceptions above do not.
        throw ErrorTranslator.I(e);
      }
    }

    /// <summary>
    /// The query of the command text; a stored procedure named alone is called with its
    /// parameters in the order they were added.
    /// </summary>
    private SQLQuery BuildQuery()
    {
      // Example: text "p" with parameters @a (in) and b (out) gives "CALL p(@a, @b)". Return-value
      // parameters are left out, and the text is used as the name unquoted.
      if (commandType == CommandType.StoredProcedure)
      {
        System.Text.StringBuilder text = new System.Text.StringBuilder("CALL ").Append(commandText).Append("(");
        bool first = true;
        foreach (MySQLParameter parameter in parameters)
        {
          if (parameter.Direction == ParameterDirection.ReturnValue)
            continue;
          text.Append(first ? "@" : ", @").Append(MySQLParameterCollection.Bare(parameter.ParameterName));
          first = false;
        }
        return new SQLQuery(SqlParser.Parse(text.Append(")").ToString()), (int)CommandType.StoredProcedure);
      }
      return new SQLQuery(SqlParser.Parse(commandText), (int)CommandType.Text);
    }

    private QueryParameterCollection BuildParameters()
    {
      QueryParameterCollection result = new QueryParameterCollection();
      foreach (MySQLParameter parameter in parameters)
      {
        // DBNull goes to the engine as null. ReadOutputParameters maps a null back to DBNull.
        object value = parameter.Value == DBNull.Value ? null : parameter.Value;
        // The leading @ is dropped so names match those written into the CALL text.
        QueryParameter queryParameter = new QueryParameter(MySQLParameterCollection.Bare(parameter.ParameterName), value);
        queryParameter.SetDirection(EngineDirection(parameter.Direction));
        result.Add(queryParameter);
      }
      return result;
    }

    /// <summary>
    /// The engine's direction code: 0 in, 1 out, 2 in and out, 3 return value.
    /// </summary>
    private static int EngineDirection(ParameterDirection direction)
    {
      switch (direction)
      {
        case ParameterDirection.Output: return 1;
        case ParameterDirection.InputOutput: return 2;
        case ParameterDirection.ReturnValue: return 3;
        // Input, and any value outside the enum, map to 0.
        default: return 0;
      }
    }

    /// <summary>
    /// Copies the output values of a stored procedure into the Output and InputOutput parameters.
    /// </summary>
    internal void ReadOutputParameters(IResultSet resultSet)
    {
      ISPResultSet procedureResult = resultSet as ISPResultSet;
      IMultipleResultSet results = resultSet as IMultipleResultSet;
      // Steps forward to the stored procedure's result, passing over any result sets before it.
      if (procedureResult == null && results != null)
      {
        while (!results.IsSPResult() && results.NextResult())
        {
        }
        if (results.IsSPResult())
          procedureResult = resultSet as ISPResultSet;
      }
      // A plain query has no output values, so the parameters keep their values.
      if (procedureResult == null)
        return;
      SpParameterInfo[] outputs = procedureResult.GetOutputParameters();
      foreach (MySQLParameter parameter in parameters)
      {
        if (parameter.Direction != ParameterDirection.Output && parameter.Direction != ParameterDirection.InputOutput)
          continue;
        string name = MySQLParameterCollection.Bare(parameter.ParameterName);
        // -1 is passed when no output parameter of that name is reported.
        int dataType = -1;
        if (outputs != null)
        {
          // There is no break, so when two names match, the type of the last one is used.
          foreach (SpParameterInfo info in outputs)
          {
            if (string.Equals(MySQLParameterCollection.Bare(info.GetParameterName()), name, StringComparison.OrdinalIgnoreCase))
              dataType = info.GetDataType();
          }
        }
        object value = procedureResult.GetOutputValue(name, dataType);
        // A null output is stored as DBNull.
        parameter.Value = value ?? DBNull.Value;
      }
    }

    /// <summary>
    /// The copy shares the connection and transaction. Each parameter is cloned, so changing a
    /// copy's parameter leaves the original's alone. DesignTimeVisible and UpdatedRowSource are not
    /// carried over.
    /// </summary>
    public MySQLCommand Clone()
    {
      MySQLCommand copy = new MySQLCommand(commandText, connection, transaction);
      copy.commandTimeout = commandTimeout;
      copy.commandType = commandType;
      foreach (MySQLParameter parameter in parameters)
        copy.parameters.Add(parameter.Clone());
      return copy;
    }

    object ICloneable.Clone()
    {
      return Clone();
    }
  }
}
