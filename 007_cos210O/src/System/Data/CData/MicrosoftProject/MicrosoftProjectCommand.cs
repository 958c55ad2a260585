/*
 * Runs SQL text or stored procedures against an open connection, through ADO.NET's command model.
 * Each execute path first makes sure a connection is set and that an underlying statement exists
 * matching the current text, type and timeout. It then turns the public Parameters into a reused
 * QueryParameterCollection and hands it to that statement, returning a reader, an affected-row
 * count or a single value. Output values from stored-procedure results are written back into the
 * parameters by OnSPOutputResultFetched, either as a reader raises it or by walking every result
 * after a non-query. The Begin/End pairs share one pending flag guarded by SyncObject, so a second
 * Begin call before the matching End throws.
 */
namespace System.Data.CData.MicrosoftProject
{
  #region Using directives

  using cos210O;
  using global::EvdeFen.Sql;

  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.Data.Common;
  using System.Drawing;

  using CD = System.ComponentModel.DesignerAttribute;
  using OBA = System.Drawing.Design.UITypeEditor;

  #endregion

  /// <summary>
  /// Cloning goes through the copy constructor. It adds item.Clone() of each parameter rather than
  /// the same instances, so editing a clone's parameter list leaves the source's list untouched.
  /// </summary>
  [CD("System.Data.CData.MicrosoftProject.MicrosoftProjectCommandDesigner, System.Data.CData.MicrosoftProject.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  public class MicrosoftProjectCommand : om, IDbCommand, IDisposable, ICloneable
  {
    #region Attributes

    /// <summary>
    /// Static, so one instance is shared by every command. VerifyConnectionPresentAndOpen falls
    /// back to it, and to its BZ() factory, whenever the connection's G() is null or its b()
    /// returns false.
    /// </summary>
    private static ProjectDataConnection DEFAULT_CONNECTION = new ProjectDataConnection(UBY.L);

    #endregion

    #region Delegates

    /// <summary>
    /// Targets for BeginInvoke/EndInvoke in the asynchronous methods; the instances are kept in
    /// _nonQueryEvent and _readerQueryEvent so End can reach the same delegate.
    /// </summary>
    private delegate int NonQueryEventHandler(CommandBehavior behavior);
    private delegate MicrosoftProjectDataReader ReaderQueryEventHandler(CommandBehavior behavior);

    #endregion

    #region Attributes

    /// <summary>
    /// Backs both Connection and the base-class DbConnection property, so the two always return the
    /// same object.
    /// </summary>
    private MicrosoftProjectConnection providermsprojectConnection;

    /// <summary>
    /// Null until Prepare or VerifyConnectionPresentAndOpen creates it, and replaced when
    /// CommandText no longer matches its original text. Cancel and the CommandTimeout setter skip
    /// it while it is null.
    /// </summary>
    private mc _adoStatement;

    /// <summary>
    /// Cache from command text to parsed SqlParser, filled by GetSqlParser and set to null by
    /// Dispose.
    /// </summary>
    private Dictionary<string, SqlParser> _sqlParsers;

    internal UpdateRowSource updatedRowSource = UpdateRowSource.None;

    private MicrosoftProjectTransaction transaction = null;

    /// <summary>
    /// Set to null by Dispose, which is why OnSPOutputResultFetched checks it before iterating.
    /// </summary>
    private MicrosoftProjectParameterCollection parameters = new MicrosoftProjectParameterCollection();

    #endregion

    #region Properties

    [Description("Information about the component. Click to visit the product web page.")]
    [DefaultValue("CData ADO.NET Provider for Microsoft Project 2021 - www.provider.example")]
    [Editor(typeof(AboutMicrosoftProjectConnectionTypeEditor), typeof(OBA))]
    [ParenthesizePropertyName(true)]
    public string About
    {
      get { return "CData ADO.NET Provider for Microsoft Project 2021 [Build 8091]"; }
      // Assignments, for example from a designer, are accepted and discarded; the getter always
      // returns the fixed text.
      set { }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Chains to the three-argument constructor with no text, connection or transaction.
    /// </summary>
    public MicrosoftProjectCommand() : this(null, null)
    {
    }

    public MicrosoftProjectCommand(string commandText) : this(commandText, null)
    {
    }

    /// <summary>
    /// The statement and parser cache are not copied, so the copy builds its own on first
    /// execution. The transaction is shared by reference.
    /// </summary>
    public MicrosoftProjectCommand(MicrosoftProjectCommand cmd)
      : this(cmd.CommandText, cmd.Connection)
    {
      CommandTimeout = cmd.CommandTimeout;
      CommandType = cmd.CommandType;
      DesignTimeVisible = cmd.DesignTimeVisible;
      Transaction = cmd.Transaction;
      UpdatedRowSource = cmd.UpdatedRowSource;

      foreach (MicrosoftProjectParameter item in cmd.Parameters)
      {
        Parameters.Add(item.Clone());
      }
    }

    public MicrosoftProjectCommand(string commandText, MicrosoftProjectConnection connection) : this(commandText, connection, null)
    {
    }

    /// <summary>
    /// Only stores the values; no statement is created until Prepare or an execute call.
    /// </summary>
    public MicrosoftProjectCommand(string commandText, MicrosoftProjectConnection connection, MicrosoftProjectTransaction transaction) : base()
    {
      // Parsed statements are cached per command text, compared ordinally. Two texts that differ
      // only in letter case therefore get separate parsers.
      this._sqlParsers = new Dictionary<string, SqlParser>(StringComparer.Ordinal);
      this.Connection = connection;
      this.CommandText = commandText;
      this.Transaction = transaction;
    }

    #endregion

    #region Command Members

    private bool _designTimeVisible = true;

    private string _commandText = "";

    /// <summary>
    /// Default of 60 is pushed to the statement when it is created, and again on each later
    /// assignment.
    /// </summary>
    private int _commandTimeout = 60;

    /// <summary>
    /// Kept as an int because it is passed as an int when the statement is created through X or gV.
    /// </summary>
    private int _commandType = (int)CommandType.Text;

    /// <summary>
    /// Guards _pendingAsyncRequest so a check and its set happen as one step across threads.
    /// </summary>
    private object SyncObject = new object();

    private bool _pendingAsyncRequest = false;

    private NonQueryEventHandler _nonQueryEvent;

    private ReaderQueryEventHandler _readerQueryEvent;

    /// <summary>
    /// Reused across DeriveParameters calls; its slots are updated in place rather than rebuilt on
    /// each execution.
    /// </summary>
    private QueryParameterCollection _parameterCache = new QueryParameterCollection();

    public override string CommandText
    {
      get { return _commandText; }
      // Does not touch an existing statement. The change is noticed on the next Prepare or
      // execute, when the text is compared with GetOriginal() and the statement is replaced.
      set { this._commandText = value; }
    }

    protected override DbConnection DbConnection
    {
      get { return providermsprojectConnection; }
      // The cast throws InvalidCastException for any other connection type; null passes through
      // and clears the connection.
      set { providermsprojectConnection = (MicrosoftProjectConnection)(DbConnection)value; }
    }

    public MicrosoftProjectConnection Connection
    {
      get { return providermsprojectConnection; }
      set { providermsprojectConnection = value; }
    }

    public override int CommandTimeout
    {
      get { return _commandTimeout; }
      set
      {
        // Forwarded at once when a statement exists; otherwise it is applied as the statement is
        // created.
        this._commandTimeout = value;
        if (_adoStatement != null)
        {
          _adoStatement.p(this._commandTimeout);
        }
      }
    }

    public override CommandType CommandType
    {
      get { return (CommandType)_commandType; }
      set { this._commandType = (int)value; }
    }

    protected override DbParameterCollection DbParameterCollection
    {
      get { return Parameters; }
    }

    public MicrosoftProjectParameterCollection Parameters
    {
      get { return parameters; }
    }

    [DesignOnly(true), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(true), Browsable(false)]
    public override bool DesignTimeVisible
    {
      get { return _designTimeVisible; }
      set { this._designTimeVisible = value; }
    }

    protected override DbTransaction DbTransaction
    {
      get { return Transaction; }
      // Same cast rule as DbConnection: another transaction type throws, null clears it.
      set { Transaction = (MicrosoftProjectTransaction)(DbTransaction)value; }
    }

    public MicrosoftProjectTransaction Transaction
    {
      get { return transaction; }
      set { transaction = value; }
    }

    public override UpdateRowSource UpdatedRowSource
    {
      get { return updatedRowSource; }
      set { updatedRowSource = value; }
    }

    /// <summary>
    /// Does nothing before the first Prepare or execute, because there is no statement yet.
    /// </summary>
    public override void Cancel()
    {
      if (_adoStatement != null)
      {
        _adoStatement.E();
      }
    }

    protected override DbParameter CreateDbParameter()
    {
      return new MicrosoftProjectParameter();
    }

    public MicrosoftProjectParameter CreateParameter()
    {
      return new MicrosoftProjectParameter();
    }

    public override int ExecuteNonQuery()
    {
      return ExecuteNonQuery(CommandBehavior.Default);
    }

    /// <summary>
    /// Returns column 0 of the first row, or null when the reader yields no row. The reader is
    /// disposed by the using block either way.
    /// </summary>
    public override object ExecuteScalar()
    {
      VerifyConnectionPresentAndOpen();
      using (DbDataReader reader = ExecuteReader(CommandBehavior.SingleRow))
        return (reader.Read() ? reader.GetValue(0) : null);
    }

    public IAsyncResult BeginExecuteNonQuery()
    {
      return BeginExecuteNonQuery(CommandBehavior.Default, null, null);
    }

    public IAsyncResult BeginExecuteNonQuery(AsyncCallback callback, object state)
    {
      return BeginExecuteNonQuery(CommandBehavior.Default, callback, state);
    }

    /// <summary>
    /// The flag is cleared before EndInvoke, so it is reset even when EndInvoke rethrows an
    /// exception raised during execution.
    /// </summary>
    public int EndExecuteNonQuery(IAsyncResult asyncResult)
    {
      lock (SyncObject)
      {
        _pendingAsyncRequest = false;
      }
      // Uses the delegate stored by the most recent BeginExecuteNonQuery, so this must follow that
      // call.
      return _nonQueryEvent.EndInvoke(asyncResult);
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
      return ExecuteDataReader(behavior);
    }

    // execution
    private MicrosoftProjectDataReader ExecuteDataReader(CommandBehavior behavior)
    {
      // After this call _adoStatement is non-null and bound to the connection, which the steps
      // below rely on.
      VerifyConnectionPresentAndOpen();

      MicrosoftProjectDataReader reader = null;
      try
      {
        reader = null;
        // The close handler is built only when the CloseConnection bit is set. Otherwise null is
        // subscribed, and the reader's Closed event gets no handler from this command.
        EventHandler closeConnectionEventHandler = (behavior & CommandBehavior.CloseConnection) != 0 ? new System.EventHandler(this.OnDataReaderClosed) : null;

        _adoStatement.v(OperationHelpers.p(behavior));

        string alias;
        // When i() returns null the reader is named with Kt.awr; otherwise it uses that object's
        // alias.
        if (_adoStatement.i() == null)
          alias = Kt.awr;
        else
          alias = _adoStatement.i().GetAlias();

        // Runs the statement with the parameters from DeriveParameters, so any edits to Parameters
        // up to this point are sent.
        reader = new MicrosoftProjectDataReader(_adoStatement.lk(DeriveParameters()), alias, OperationHelpers.p(behavior));
        if (_adoStatement.D())
        {
          reader.L(1);
        }
        // Lets the reader fill output parameters through OnSPOutputResultFetched as it reaches
        // stored-procedure results.
        reader.H(new System.EventHandler(this.OnSPOutputResultFetched));
        reader.Closed += closeConnectionEventHandler;
        reader.E(Connection.G().jy());

        reader.W();
        return reader;
      }
      catch (Exception ex)
      {
        // An exception that wraps a DbException is rethrown unchanged. Any other is wrapped with
        // code 500, a message carrying the original message, and the original as inner exception.
        if (ex.InnerException is System.Data.Common.DbException)
          throw;
        throw ErrorFactory.D(500, Dx.H("Could not execute the specified command: {0}", ex.Message), ex);
      }
    }

    /// <summary>
    /// Returns the affected-row count from the first result set, or 0 when execution yields no
    /// result set. Output parameters are filled before returning.
    /// </summary>
    private int ExecuteNonQuery(CommandBehavior behavior)
    {
      VerifyConnectionPresentAndOpen();

      IResultSet resultSet = null;
      try
      {
        this._adoStatement.v(OperationHelpers.p(behavior));
        resultSet = this._adoStatement.lk(DeriveParameters());

        if (resultSet != null)
        {
          int rowsAffected = resultSet.GetRowsAffected();

          if (resultSet is IMultipleResultSet)
          {
            // Need to retrieve all sp output parameters from each result
            IMultipleResultSet resultIterator = (IMultipleResultSet)resultSet;
            // A do-while loop visits the current result before calling NextResult, so even a
            // single result is checked for stored-procedure output.
            do
            {
              if (resultIterator.IsSPResult())
              {
                OnSPOutputResultFetched(resultIterator, new System.EventArgs());
              }
            } while (resultIterator.NextResult());
          }
          else if (resultSet is ISPResultSet)
          {
            OnSPOutputResultFetched(resultSet, new System.EventArgs());
          }
          return rowsAffected;
        }
        else
          return 0;
      }
      catch (Exception ex)
      {
        if (ex.InnerException is System.Data.Common.DbException)
          throw;
        throw ErrorFactory.D(500, Dx.H("Could not execute the specified command: {0}", ex.Message), ex);
      }
      finally
      {
        // Runs on success and on failure alike: the result set is closed, and eO is called on the
        // statement when its o() returns null.
        if (resultSet != null)
          resultSet.Close();

        if (_adoStatement.o() == null)
          _adoStatement.eO();
      }
    }

    /// <summary>
    /// The flag is checked and set inside one lock so two threads cannot both start. The delegate
    /// then runs ExecuteNonQuery(behavior) on a thread-pool thread.
    /// </summary>
    private IAsyncResult BeginExecuteNonQuery(CommandBehavior behavior, AsyncCallback callback, object state)
    {
      lock (SyncObject)
      {
        if (_pendingAsyncRequest)
          throw ErrorFactory.X(500, Dx.H("The command execution cannot proceed due to a pending asynchronous operation already in progress.", ""));

        _pendingAsyncRequest = true;
      }
      _nonQueryEvent = new NonQueryEventHandler(this.ExecuteNonQuery);
      return _nonQueryEvent.BeginInvoke(behavior, callback, state);
    }

    /// <summary>
    /// A reader kept from an earlier call in O that is still open is closed first, so a command
    /// hands out one open reader at a time.
    /// </summary>
    public MicrosoftProjectDataReader ExecuteReader()
    {
      if (O != null && !O.IsClosed)
        O.Close();

      O = base.ExecuteReader();

      return (MicrosoftProjectDataReader)O;
    }

    public MicrosoftProjectDataReader ExecuteReader(CommandBehavior behavior)
    {
      if (O != null && !O.IsClosed)
        O.Close();

      O = base.ExecuteReader(behavior);

      return (MicrosoftProjectDataReader)O;
    }

    public IAsyncResult BeginExecuteReader(CommandBehavior behavior)
    {
      return BeginExecuteReader(null, null, behavior);
    }

    public IAsyncResult BeginExecuteReader()
    {
      return BeginExecuteReader(null, null, CommandBehavior.Default);
    }

    public IAsyncResult BeginExecuteReader(AsyncCallback callback, object state)
    {
      return BeginExecuteReader(callback, state, CommandBehavior.Default);
    }

    /// <summary>
    /// Shares _pendingAsyncRequest with BeginExecuteNonQuery, so a pending reader request also
    /// blocks a non-query Begin, and the reverse.
    /// </summary>
    public IAsyncResult BeginExecuteReader(AsyncCallback callback, object state, CommandBehavior behavior)
    {
      lock (SyncObject)
      {
        if (_pendingAsyncRequest)
          throw ErrorFactory.X(500, Dx.H("The command execution cannot proceed due to a pending asynchronous operation already in progress.", ""));

        _pendingAsyncRequest = true;
      }
      _readerQueryEvent = new ReaderQueryEventHandler(this.ExecuteReader);
      return _readerQueryEvent.BeginInvoke(behavior, callback, state);
    }

    public MicrosoftProjectDataReader EndExecuteReader(IAsyncResult asyncResult)
    {
      lock (SyncObject)
      {
        _pendingAsyncRequest = false;
      }
      return _readerQueryEvent.EndInvoke(asyncResult);
    }

    /// <summary>
    /// Returns without doing anything unless a connection is set and Open. It creates the statement
    /// through the connection's X, replaces it when the text changed, and always calls eR on the
    /// result. A null CommandText keeps the existing statement.
    /// </summary>
    public override void Prepare()
    {
      if (Connection == null || Connection.State != ConnectionState.Open)
        return;

      if (_adoStatement == null)
      {
        _adoStatement = providermsprojectConnection.X(this._commandType, this._commandText);
        _adoStatement.p(this._commandTimeout);
      }
      // Make sure our command info is what we were called with.
      else if (_commandText != null && !_commandText.Equals(_adoStatement.p().GetOriginal()))
      {
        _adoStatement.eO();
        _adoStatement = providermsprojectConnection.X(this._commandType, this._commandText);
        _adoStatement.p(this._commandTimeout);
      }

      _adoStatement.eR();
    }

    public void BuildParameters()
    {
    }

    #endregion

    /// <summary>
    /// Walks the chain from proto.Bq() through GetNext until null; only links implementing
    /// IWarningsSupport add to the list, and null lists are skipped. Returns an empty list when G()
    /// is null. Connection must be set.
    /// </summary>
    public List<SQLWarning> GetWarnings()
    {
      List<SQLWarning> warnings = new List<SQLWarning>();

      ProjectDataConnectionBase proto = Connection.G();

      if (proto != null)
      {
        IDataAccess dataAccess = proto.Bq();
        while (dataAccess != null)
        {
          if (dataAccess is IWarningsSupport)
          {
            List<SQLWarning> list = ((IWarningsSupport)dataAccess).GetWarnings();
            if (list != null)
            {
              warnings.AddRange(list);
            }
          }
          dataAccess = dataAccess.GetNext();
        }
      }

      return warnings;
    }

    /// <summary>
    /// Same chain walk as GetWarnings, calling ClearWarnings on each link that supports warnings.
    /// </summary>
    public void ClearWarnings()
    {
      ProjectDataConnectionBase proto = Connection.G();

      if (proto != null)
      {
        IDataAccess dataAccess = proto.Bq();
        while (dataAccess != null)
        {
          if (dataAccess is IWarningsSupport)
          {
            ((IWarningsSupport)dataAccess).ClearWarnings();
          }
          dataAccess = dataAccess.GetNext();
        }
      }
    }

    /// <summary>
    /// The first call for a text parses it and stores the parser; later calls with the identical
    /// text return that same instance. The text must not be null, since it is a dictionary key.
    /// </summary>
    internal override SqlParser GetSqlParser(string commandText)
    {
      string key = commandText;
      SqlParser parser;
      if (_sqlParsers.TryGetValue(key, out parser))
      {
        return parser;
      }
      else
      {
        _sqlParsers.Add(key, SqlParser.Parse(commandText));
        return _sqlParsers[key];
      }
    }

    /// <summary>
    /// Replaces Parameters with ones inferred from the command. Stored procedures read names, types
    /// and modes from a schema query; text commands read the parameters of the parsed statement.
    /// Other command types leave Parameters unchanged. The empty-text check sits outside the try,
    /// so it is not wrapped by ErrorFactory.E.
    /// </summary>
    internal void FillDeriveParameters()
    {
      string procedure = CommandText;
      if (string.IsNullOrEmpty(procedure))
        throw ErrorFactory.X(500, Dx.H("{0} property has not been initialized", new object[] { "CommandText" }));

      try
      {
        if (_commandType == (int)CommandType.StoredProcedure)
        {
          Parameters.Clear();

          DataTable schema = Connection.GetSchema(Kh.H, new string[] { procedure });
          foreach (DataRow row in schema.Rows)
          {
            string name = row["PARAMETER_NAME"] as string;
            DbType dbType = OperationHelpers.H(row["PROVIDER_TYPE"] as Type);
            MicrosoftProjectParameter parameter = new MicrosoftProjectParameter(name, dbType);
            // Mode matching ignores case: "inout" gives InputOutput, "OUT" gives Output, and a
            // null or any other mode stays Input.
            string mode = row["PARAMETER_MODE"] as string;
            ParameterDirection direction = ParameterDirection.Input;
            if (mode != null)
            {
              StringComparison comparisonType = StringComparison.InvariantCultureIgnoreCase;
              if (mode.Equals("OUT", comparisonType))
              {
                direction = ParameterDirection.Output;
              }
              else if (mode.Equals("INOUT", comparisonType))
              {
                direction = ParameterDirection.InputOutput;
              }
            }
            parameter.Direction = direction;
            Parameters.Add(parameter);
          }
        }
        else if (_commandType == (int)CommandType.Text)
        {
          // Prepare runs first so the statement is parsed against the current text. Without an
          // open connection it returns early, and the list is merely cleared.
          Prepare();
          Parameters.Clear();
          if (_adoStatement != null && _adoStatement.p() != null && _adoStatement.p().GetStatement() != null)
          {
            SqlStatement stmt = _adoStatement.p().GetStatement();

            List<QueryParameter> parameterList = new List<QueryParameter>();
            SqlUtilities.CollectParameters(stmt, parameterList);

            foreach (QueryParameter param in parameterList)
            {
              // Names already added are skipped, so a name used twice in the SQL yields one
              // parameter.
              if (!Parameters.Contains(param.GetName()))
              {
                MicrosoftProjectParameter parameter = new MicrosoftProjectParameter(param.GetName(), param.GetOriginalValue(), (DbType)OperationHelpers.HO(param.GetDataType()));
                Parameters.Add(parameter);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw ErrorFactory.E(ex);
      }
    }

    internal override QueryParameterCollection DeriveParameters()
    {
      // Below is an ugly and complicated bit of code. This is the point where we take our
      // collection of Parameters and build a public interface around it for the
      // Data Sources to call. We must do it this way in order to efficiently handle
      // multiple calls to the function. We must also realign the Parameters with their
      // correct indicies if there are some that are not meant for the stored procedure.
      QueryParameterCollection cache = _parameterCache;
      MicrosoftProjectParameterCollection parameterList = Parameters;
      // Reordering happens only for a ghe statement whose first parameter's f() starts with "?".
      // For each declared parameter x, index[x] is the position of the first public parameter that
      // Bc.k matches, or -1. Example: declared (a, b, c) and Parameters [c, a] give index [1, -1,
      // 0], so the list becomes [a, c]. Declared names without a match and public parameters with
      // no declaration are dropped.
      if (_adoStatement is ghe && Parameters.Count > 0)
      {
        if (Parameters[0].f().StartsWith("?"))
        {
          cos210O.DeclaredProcedureParameters handle = ((cos210O.ghe)_adoStatement).v();
          int length = handle.y().RF();

          int[] index = new int[length];
          for (int x = 0; x < length; x++)
          {
            global::EvdeFen.Sql.SpParameterInfo info = ((StatementParameters<global::EvdeFen.Sql.SpParameterInfo>)handle).s(x);
            index[x] = -1;
            for (int y = 0; y < Parameters.Count; y++)
            {
              MicrosoftProjectParameter parameter = Parameters[y];
              if (Bc.k(parameter.f(), 1, info.GetParameterName(), 0))
              {
                index[x] = y;
                break;
              }
            }
          }

          parameterList = new MicrosoftProjectParameterCollection();

          for (int x = 0; x < length; x++)
          {
            if (index[x] >= 0)
            {
              parameterList.Add(Parameters[index[x]]);
            }
          }
        }
      }

      // Size up the cache to hold approximately the number of parameters that we are going to
      // use, this will stop the cache from resizing itself.
      cache.SetSize(parameterList.Count);

      int iter = 0;
      // Read once per call and applied to every parameter in the loop.
      string datetimeformat = getDatetimeFormat();
      foreach (MicrosoftProjectParameter parameter in parameterList)
      {
        // Input maps to 0, InputOutput to 2, Output to 1, and any other direction, such as
        // ReturnValue, falls to the default of 1.
        int parameterDirection = 1;
        switch (parameter.Direction)
        {
          case ParameterDirection.Input:
            parameterDirection = 0;
            break;
          case ParameterDirection.InputOutput:
            parameterDirection = 2;
            break;
          case ParameterDirection.Output:
            parameterDirection = 1;
            break;
          default:
            parameterDirection = 1;
            break;
        }

        object value = parameter.Value;

        if (parameter.Value is DateTime)
        {
          DateTime dateParam = (DateTime)parameter.Value;
          if (Connection != null)
          {
            // When the flag is true, a Local or Unspecified DateTime is converted to UTC; for
            // example 10:00 Local at UTC+2 becomes 08:00 Utc. When it is false, a Utc value
            // becomes local time. Other combinations pass unchanged.
            bool localized = Connection.G().axr.t;
            if (localized && dateParam.Kind != DateTimeKind.Utc)
            {
              dateParam = dateParam.ToUniversalTime();
            }
            else if (!localized && dateParam.Kind == DateTimeKind.Utc)
            {
              dateParam = dateParam.ToLocalTime();
            }
          }
          value = new hg(dateParam);
        }
        else if (parameter.Value is TimeSpan)
        {
          TimeSpan time = (TimeSpan)parameter.Value;
          // The TimeSpan's ticks are offset by gnW.W to form a DateTime, which is wrapped and
          // given code 2 with To.
          DateTime date = new DateTime(time.Ticks + gnW.W);
          value = new hg(date);
          ((hg)value).To(2);
        }
        else if (parameter.Value == DBNull.Value)
        {
          // DBNull is sent as null, which keeps the null type code below.
          value = null;
        }

        // Override the datetime type for date and time values.
        if (value is hg)
        {
          // An explicit DateTime, Date or Time DbType overrides the To code set above; any other
          // DbType keeps it.
          if (DbType.DateTime == parameter.DbType)
          {
            ((hg)value).To(0);
          }
          else if (DbType.Date == parameter.DbType)
          {
            ((hg)value).To(1);
          }
          else if (DbType.Time == parameter.DbType)
          {
            ((hg)value).To(2);
          }
        }

        // A null value keeps 13 as its type code.
        int type = 13;
        if (value != null)
        {
          // With DbType.Object the type is inferred from the runtime value, so a boxed int maps
          // through OperationHelpers.H. Any other DbType is passed as its numeric enum value.
          type = (int)(parameter.DbType == DbType.Object ? OperationHelpers.H(value.GetType()) : parameter.DbType);
        }

        // Slots are filled in order from 0. An existing QueryParameter is updated in place, so
        // objects handed out by an earlier call change with this one.
        QueryParameter qp = cache.Get(iter);
        if (qp == null)
        {
          qp = new QueryParameter(parameter.J(), type, parameterDirection, value);
          cache.Set(iter, qp);
        }
        else
        {
          qp = cache.Get(iter);
          qp.SetName(parameter.J());
          qp.SetDataType(type);
          qp.SetDirection(parameterDirection);
          qp.SetValue(value);
        }
        if (datetimeformat != null)
        {
          qp.SetDatetimeFormat(datetimeformat);
        }

        iter++;
      }

      return cache;
    }

    #region ICloneable Members

    object ICloneable.Clone()
    {
      return new MicrosoftProjectCommand(this);
    }

    #endregion

    /// <summary>
    /// Runs under lock(this). An exception from eO is swallowed so the fields are still cleared and
    /// base.Dispose still runs. Afterwards Parameters returns null.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        lock (this)
        {
          if (this._adoStatement != null)
          {
            try
            {
              _adoStatement.eO();
            }
            catch
            {
            }
            this._adoStatement = null;
          }

          _sqlParsers = null;
          parameters = null;
          _parameterCache = null;
        }
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Throws code 240 when no connection is set. If the connection's G() is null or its b() is
    /// false, DEFAULT_CONNECTION and its BZ() factory are used; otherwise the connection's y(). The
    /// statement is then created, recreated on a text change, or rebound through X when its n()
    /// differs from proto.
    /// </summary>
    private void VerifyConnectionPresentAndOpen()
    {

      if (Connection == null)
        throw ErrorFactory.o(240);


      ProjectDataConnectionBase proto = Connection.G();
      CommandStatementFactory driver;
      if (proto == null || !proto.b())
      {
        proto = DEFAULT_CONNECTION;
        driver = proto.BZ();
      }
      else
      {
        driver = Connection.y();
      }

      if (_adoStatement == null)
      {
        _adoStatement = driver.gV(proto, this._commandType, this._commandText);
        _adoStatement.p(this._commandTimeout);
      }
      // Make sure our command info is what we were called with.
      else if (_commandText != null && !_commandText.Equals(_adoStatement.p().GetOriginal()))
      {
        _adoStatement.eO();
        _adoStatement = driver.gV(proto, this._commandType, this._commandText);
        _adoStatement.p(this._commandTimeout);
      }
      else if (_adoStatement.n() != proto)
      {
        _adoStatement.X(proto);
      }

      // Bits of eY() choose the steps. While proto.b() is false, bit 2 selects Open, else
      // Initialize, and then the statement is rebound to the connection's G(). Bit 4 adds a call
      // to Connection.H(). For example, flags 6 with b() false runs Open, the rebinding and H.
      int flags = _adoStatement.eY();
      if (!proto.b())
      {
        if ((flags & 2) > 0)
          Connection.Open();
        else
          Connection.Initialize();

        _adoStatement.X(Connection.G());
        _adoStatement.lu(_adoStatement.p());
        _adoStatement.a(_adoStatement.T());
        _adoStatement.ex();
      }

      if ((flags & 4) > 0)
      {
        Connection.H();
      }
    }

    /// <summary>
    /// Subscribed only when the reader ran with CloseConnection. It calls eO on the statement and
    /// then closes the connection.
    /// </summary>
    private void OnDataReaderClosed(System.Object sender, System.EventArgs e)
    {
      if (_adoStatement != null)
      {
        _adoStatement.eO();
      }
      if (Connection != null)
      {
        Connection.Close();
      }
    }

    /// <summary>
    /// The sender must be an ISPResultSet; the cast sits outside the try, so any other sender
    /// throws InvalidCastException.
    /// </summary>
    private void OnSPOutputResultFetched(System.Object sender, System.EventArgs e)
    {
      ISPResultSet spResult = (ISPResultSet)sender;

      // Set the value of the parameters in the parameter list, if any
      if (parameters != null)
      {
        foreach (MicrosoftProjectParameter param in parameters)
        {
          if (param.Direction == ParameterDirection.Output || 
              param.Direction == ParameterDirection.InputOutput || 
              param.Direction == ParameterDirection.ReturnValue)
          {
            try
            {
              // Get the value
              param.Value = spResult.GetOutputValue(param.J(), (int)param.DbType);
              // A nested result set is wrapped in a reader named after the parameter. A failure in
              // GetOutputValue leaves the previous value in place.
              if (param.Value is IResultSet)
              {
                MicrosoftProjectDataReader reader = new MicrosoftProjectDataReader((IResultSet)(param.Value), param.J(), OperationHelpers.p(CommandBehavior.Default));
                reader.W();
                param.Value = reader;
              }
            }
            catch (Exception)
            {
              // This can happen if .NET passes all of the SP return parameters, but did not actually
              // use all of them in the code. In such cases, the Driver will not get a chance to 'consume'
              // these parameters, causing GetOutputValue() to fail.
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns null when no connection is set. Otherwise it reads the SourceDatetimeStringFormat
    /// option with null as default, so a null result means DeriveParameters sets no format.
    /// </summary>
    private string getDatetimeFormat()
    {
      if (Connection == null)
        return null;
      return Connection.G().gZ(global::EvdeFen.Sql.DbOptions.SourceDatetimeStringFormat, null);
    }

  }
}
