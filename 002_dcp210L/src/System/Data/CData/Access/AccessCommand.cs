/*
 * Implements an ADO.NET command whose text, type, timeout, parameters, connection and transaction
 * are run through a statement object kept in _adoStatement and created on first use. The execution
 * paths (ExecuteScalar, ExecuteNonQuery, ExecuteDataReader) first call
 * VerifyConnectionPresentAndOpen, which creates, replaces or rebinds that statement and opens or
 * initializes the connection when needed. DeriveParameters then turns the AccessParameter list
 * into a reused QueryParameterCollection that is handed to the statement's vY call. Results come
 * back as an AccessDataReader or a rows-affected count, and OnSPOutputResultFetched copies output
 * values back into Parameters. The Begin/End pairs run the synchronous methods through delegates,
 * with one shared pending flag guarded by SyncObject.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;
using System.Security;
using System.Threading;
using dcp210L;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Drawing.Design;

namespace System.Data.CData.Access {
[System.ComponentModel.Designer("System.Data.CData.Access.AccessCommandDesigner, System.Data.CData.Access.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  
public class AccessCommand : Qu, IDbCommand, ICloneable
  {
    /// <summary>
    /// Backing field for both Connection and DbConnection, so setting either one changes the other.
    /// </summary>
    private AccessConnection provideraccessConnection;
    
    /// <summary>
    /// Null until VerifyConnectionPresentAndOpen or Prepare creates it; replaced when CommandText
    /// no longer matches its original text, and released in Dispose.
    /// </summary>
    private Yf _adoStatement;
    
    /// <summary>
    /// Kept so EndExecuteNonQuery can call EndInvoke on the same delegate instance that
    /// BeginExecuteNonQuery started.
    /// </summary>
    private NonQueryEventHandler _nonQueryEvent;
    
    private ReaderQueryEventHandler _readerQueryEvent;
    
    /// <summary>
    /// Created in the three-argument constructor that every other constructor chains to; set to
    /// null in Dispose.
    /// </summary>
    private Dictionary<string, global::EvdeFen.Sql.SqlParser> _sqlParsers;
    
    internal UpdateRowSource updatedRowSource = UpdateRowSource.None;
    
    

    [Description("Information about the component. Click to visit the product web page.")]
    [ParenthesizePropertyName(true)]
    [Editor(typeof(AboutAccessConnectionTypeEditor), typeof(UITypeEditor))]
    [DefaultValue(@"CData ADO.NET Provider for Access 2021 - www.vendor.example")]
    public
    
    string About {
      // The getter returns a fixed string and the setter discards any assigned value.
      get {return @"CData ADO.NET Provider for Access 2021 [Build 8091]";}
      set{}
    }
    
    public AccessCommand():this((string)null, (AccessConnection)null){}
    
    public AccessCommand(string commandText):this(commandText, (AccessConnection)null){}
    
    /// <summary>
    /// Copies the settings and adds a Clone() of each parameter; the statement and parser cache are
    /// not copied, so the copy builds its own on first use.
    /// </summary>
    public AccessCommand(AccessCommand cmd):this(cmd.CommandText, cmd.Connection)
    {
      CommandTimeout = cmd.CommandTimeout;
      CommandType = cmd.CommandType;
      DesignTimeVisible = cmd.DesignTimeVisible;
      // Assigned after chaining, because the chained constructor sets Transaction to null.
      Transaction = cmd.Transaction;
      UpdatedRowSource = cmd.UpdatedRowSource;
      
      foreach (AccessParameter parameter in cmd.Parameters) {
        Parameters.Add(parameter.Clone());
      }
    }
    
    public AccessCommand(string commandText, AccessConnection connection):this(commandText, connection, (AccessTransaction)null){}

    AccessTransaction transaction = null;

    AccessParameterCollection parameters = new AccessParameterCollection();

    bool _designTimeVisible = true;
    
    private string _commandText = @"";
    
    private int _commandTimeout = 60;
    
    /// <summary>
    /// Stored as int and cast in the CommandType getter, so 1 is CommandType.Text and 4, checked in
    /// FillDeriveParameters, is CommandType.StoredProcedure.
    /// </summary>
    private int _commandType = 1;


    
    /// <summary>
    /// Lock object used only around reads and writes of _pendingAsyncRequest.
    /// </summary>
    private object SyncObject = new object();
    
    
    /// <summary>
    /// Shared by the reader and non-query async paths: while one Begin call is pending, any other
    /// Begin call throws until the matching End call clears it.
    /// </summary>
    private bool _pendingAsyncRequest = false;
    
    /// <summary>
    /// Reused by DeriveParameters on every execution, so each call returns this same instance
    /// refilled.
    /// </summary>
    private QueryParameterCollection _parameterCache = new QueryParameterCollection();
    

    public AccessCommand(string commandText, AccessConnection connection, AccessTransaction transaction)
    {
      _sqlParsers = new Dictionary<string, global::EvdeFen.Sql.SqlParser>(StringComparer.Ordinal);
      Connection = connection;
      CommandText = commandText;
      Transaction = transaction;
    }
    
    
    
    override public string CommandText {
      get 
      {         
        return this._commandText;
      }
      set 
      {
        // The statement is not touched here; a new text is detected on the next execution or
        // Prepare by comparing it with the statement's original text.
        this._commandText = value;
      }
    }
    
    
    
    override protected DbConnection DbConnection {
      get 
      {         
        return this.provideraccessConnection;
      }
      set 
      {
        // A DbConnection of any other type makes this cast throw InvalidCastException.
        this.provideraccessConnection = ((AccessConnection)value); 
      }
    }
    
    new public AccessConnection Connection {
      get 
      {         
        return this.provideraccessConnection;
      }
      set 
      {
        this.provideraccessConnection = value;
      }
    }
    
    override public int CommandTimeout 
    {
      get 
      {         
        return this._commandTimeout;
      }
      set 
      {
        this._commandTimeout = value;
        // An existing statement gets the new value at once; otherwise the value is applied when
        // the statement is created.
        if (this._adoStatement != null)
           this._adoStatement.E(this._commandTimeout);
      }
    }
    
    override public CommandType CommandType {
      get 
      {         
        return (CommandType)this._commandType;
      }
      set 
      {
        this._commandType = (int)value;
      }
    }
    
    
    
    override protected DbParameterCollection DbParameterCollection {
      get 
      {         
        // Returns the same collection as Parameters, so both views see the same entries.
        return this.Parameters;
      }
    }
    
    new public AccessParameterCollection Parameters {
      get 
      {         
        return this.parameters;
      }
    }
    
    
    
    [Browsable(false)]
    [DesignOnly(true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DefaultValue(true)]
    override public bool DesignTimeVisible {
      get 
      {         
        return this._designTimeVisible;
      }
      set 
      {
        this._designTimeVisible = value;
      }
    }
    
    
    
    override protected DbTransaction DbTransaction {
      get 
      {         
        return this.Transaction;
      }
      set 
      {
        // A transaction of any other DbTransaction type makes this cast throw.
        this.Transaction = ((AccessTransaction)value); 
      }
    }
    
    new public AccessTransaction Transaction {
      get 
      {         
        return this.transaction;
      }
      set 
      {
        this.transaction = value;
      }
    }
    
    
    
    override public UpdateRowSource UpdatedRowSource {
      get 
      {         
        return this.updatedRowSource;
      }
      set 
      {
        this.updatedRowSource = value;
      }
    }
    
    
    override public void Cancel() {
      // Does nothing before the first execution or Prepare, because no statement exists yet.
      if (this._adoStatement != null)
         this._adoStatement.d();
    }
    
    override protected DbParameter CreateDbParameter() 
    {
      return new AccessParameter();
    }
    
    /// <summary>
    /// The returned parameter is not added to Parameters; callers must add it themselves.
    /// </summary>
    new public AccessParameter CreateParameter() 
    {
      return new AccessParameter();
    }
    
    
    override public int ExecuteNonQuery() {
      return ExecuteNonQuery(CommandBehavior.Default);
    }
    
    
    override public object ExecuteScalar()
    {
      
      // ExecuteReader checks the connection again; this earlier call makes a missing connection
      // fail before the reader path starts.
      VerifyConnectionPresentAndOpen();
      

      var result = ExecuteReader(CommandBehavior.SingleRow);
      object ret;

      using (var _reader = result) {
        // Returns the first column of the first row, or null (not DBNull) when there are no rows;
        // the using block closes the reader either way.
        ret = _reader.Read() ? _reader.GetValue(0) : null;
      }

      return ret;
    }

    /// <summary>
    /// Matches the private ExecuteNonQuery(CommandBehavior) overload, which is the method run on a
    /// background thread.
    /// </summary>
    delegate int NonQueryEventHandler(CommandBehavior behavior);
    
    public IAsyncResult BeginExecuteNonQuery()
    {
      return BeginExecuteNonQuery(CommandBehavior.Default, null, null);
    }
    
    public IAsyncResult BeginExecuteNonQuery(AsyncCallback callback, object state) {
      return BeginExecuteNonQuery(CommandBehavior.Default, callback, state);
    }
    
    public int EndExecuteNonQuery(IAsyncResult asyncResult){
      bool flag1 = false;
      try
      {
        Monitor.Enter(SyncObject, ref flag1);
        // The flag is cleared before EndInvoke, which blocks until the call finishes and rethrows
        // any exception it raised.
        this._pendingAsyncRequest = false;
      }
      finally
      {
        if (flag1) Monitor.Exit(SyncObject);
      }
      return this._nonQueryEvent.EndInvoke(asyncResult);
    }
    
    
    
    /// <summary>
    /// Base-class ExecuteReader calls end up here.
    /// </summary>
    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
      return ExecuteDataReader(behavior);
    }
    
    
    
    AccessDataReader ExecuteDataReader(CommandBehavior behavior)
    {
      
      VerifyConnectionPresentAndOpen();
      
      try 
      {
        AccessDataReader ret = null;
        // Closing the connection together with the reader is wired only for
        // CommandBehavior.CloseConnection; otherwise a null handler is added, which leaves Closed
        // unchanged.
        EventHandler closedCallback = (behavior & CommandBehavior.CloseConnection) != 0 ? new EventHandler(OnDataReaderClosed) : null;

        this._adoStatement.p(TypeConversions.d(behavior));
        // Falls back to dcp210L.Hi.f as the reader alias when the statement's F() returns null.
        string alias = (this._adoStatement.F() == null) ? dcp210L.Hi.f : this._adoStatement.F().GetAlias();
        // The statement runs with the freshly derived parameters, and the reader wraps the result
        // it returns.
        ret = new AccessDataReader(this._adoStatement.vY(DeriveParameters()), alias, TypeConversions.d(behavior));
        if (this._adoStatement.l())
          ret.y(1);
        // Registered so that output and return values reach Parameters once the reader meets them.
        ret.b(new EventHandler(this.OnSPOutputResultFetched));
        ret.Closed += closedCallback;
        ret.J(this.Connection.X().an());
        ret.E();
        return ret;
      } catch(Exception ex) {
        // Only an exception whose InnerException is a DbException is rethrown as is; the others
        // are wrapped with code 500, e.g. message "x" becomes "Could not execute the specified
        // command: x".
        if (ex.InnerException is DbException)
          throw;
        
        throw DbExceptionFactory.t(500, CH.c("Could not execute the specified command: {0}", new object[] { ex.Message }), ex);
      }
    }
    
    
    int ExecuteNonQuery(CommandBehavior behavior)
    {
      
      VerifyConnectionPresentAndOpen();
      

      
      IResultSet resultSet = null;

      try
      {
        
        this._adoStatement.p(TypeConversions.d(behavior));
        resultSet = this._adoStatement.vY(DeriveParameters());

        // A null result counts as zero rows affected.
        if(resultSet == null)
          return 0;
        
        // Read from the first result before any later results are walked.
        int result = resultSet.GetRowsAffected();

        if (resultSet is IMultipleResultSet)
        {
          var multipleResults = (IMultipleResultSet)resultSet;
          // The do/while inspects the current result before NextResult moves on, so output values
          // from each stored-procedure result are copied back.
          do
          {
            if (multipleResults.IsSPResult())
              this.OnSPOutputResultFetched(multipleResults, new EventArgs());
          } while (multipleResults.NextResult());
        }
        else if (resultSet is ISPResultSet)
        {
          this.OnSPOutputResultFetched(resultSet, new EventArgs());
        }
        return result;
      } catch(Exception ex) {
        if (ex.InnerException is DbException)
          throw;
        
        throw DbExceptionFactory.t(500, CH.c("Could not execute the specified command: {0}", new object[] { ex.Message }), ex);
      }
      finally
      {
        // Runs on success and on failure, so the result set is closed even when reading output
        // values throws.
        if (resultSet != null)
          resultSet.Close();
        if(this._adoStatement.J() == null)
          this._adoStatement.qL();
      }
    }
    
    
    IAsyncResult BeginExecuteNonQuery(CommandBehavior behavior, AsyncCallback callback, object state){
      bool flag1 = false;
      try
      {
        Monitor.Enter(SyncObject, ref flag1);
        // Check and set happen under the same lock, so of two racing Begin calls only one can
        // proceed; the other throws.
        if (this._pendingAsyncRequest)
          throw DbExceptionFactory.w(500, CH.c("The command execution cannot proceed due to a pending asynchronous operation already in progress.", new object[] { "" }));
        this._pendingAsyncRequest = true;
      }
      finally
      {
        if (flag1) Monitor.Exit(SyncObject);
      }
      // The delegate is bound to ExecuteNonQuery(CommandBehavior), which calls
      // VerifyConnectionPresentAndOpen on the worker thread.
      this._nonQueryEvent = new NonQueryEventHandler(ExecuteNonQuery);
      
      return this._nonQueryEvent.BeginInvoke(behavior, callback, state);
    }
    
    
    new public AccessDataReader ExecuteReader() {
      // A still-open reader held in n is closed first, so a new ExecuteReader call closes the
      // reader returned earlier.
      if (n != null && !n.IsClosed)
        n.Close();
      n = base.ExecuteReader();
      return (AccessDataReader)n;
    }
    
    
    new public AccessDataReader ExecuteReader(CommandBehavior behavior) {
      if (n != null && !n.IsClosed)
        n.Close();
      n = base.ExecuteReader(behavior);
      return (AccessDataReader)n;
    }
    
    
    public IAsyncResult BeginExecuteReader(CommandBehavior behavior)
    {
      return BeginExecuteReader(null, null, behavior);
    }
    
    public IAsyncResult BeginExecuteReader()
    {
      return BeginExecuteReader(null, null, CommandBehavior.Default);
    }
    
    public IAsyncResult BeginExecuteReader(AsyncCallback callback, object state) {
      return BeginExecuteReader(callback, state, CommandBehavior.Default);
    }
    
    public IAsyncResult BeginExecuteReader(AsyncCallback callback, object state, CommandBehavior behavior) {
      bool flag1 = false;
      try
      {
        Monitor.Enter(SyncObject, ref flag1);
        if (this._pendingAsyncRequest)
          throw DbExceptionFactory.w(500, CH.c("The command execution cannot proceed due to a pending asynchronous operation already in progress.", new object[] { "" }));
        this._pendingAsyncRequest = true;
      }
      finally
      {
        if (flag1) Monitor.Exit(SyncObject);
      }
      // Bound to the public ExecuteReader(CommandBehavior), so the async path also closes any
      // previous open reader.
      this._readerQueryEvent = new ReaderQueryEventHandler(ExecuteReader);
      
      return this._readerQueryEvent.BeginInvoke(behavior, callback, state);
    }
    
    public AccessDataReader EndExecuteReader(IAsyncResult asyncResult) {
      bool flag1 = false;
      try
      {
        Monitor.Enter(SyncObject, ref flag1);
        // Cleared before EndInvoke, which waits for the reader and rethrows any execution
        // exception.
        this._pendingAsyncRequest = false;
      }
      finally
      {
        if (flag1) Monitor.Exit(SyncObject);
      }
      return this._readerQueryEvent.EndInvoke(asyncResult);
    }
    
    override public void Prepare()
    {
      // Returns without doing anything when there is no connection or it is not open; no exception
      // is raised.
      if (Connection == null || Connection.State != ConnectionState.Open) 
        return;
      
      if (_adoStatement == null)
      {
        // Unlike VerifyConnectionPresentAndOpen, this path creates the statement through the
        // connection's R method and never rebinds an existing statement to another connection.
        _adoStatement = provideraccessConnection.R(_commandType, _commandText);
        _adoStatement.E(_commandTimeout);
      }
      else if (_commandText != null && !_commandText.Equals(_adoStatement.t().GetOriginal()))
      {
        _adoStatement.qL();
        _adoStatement = provideraccessConnection.R(_commandType, _commandText);
        _adoStatement.E(_commandTimeout);
      }
      
      _adoStatement.qT();
    }
    
    public void BuildParameters(){}

    private delegate AccessDataReader ReaderQueryEventHandler(CommandBehavior behavior);
    
    /// <summary>
    /// Walks the chain that starts at the connection's BD() through GetNext and collects warnings
    /// from each link that implements IWarningsSupport, skipping null lists. Returns an empty list
    /// when X() is null; Connection must be set.
    /// </summary>
    public List<SQLWarning> GetWarnings() {
      List<SQLWarning> ret = new List<SQLWarning>();

      Xv connection = this.Connection.X();
      if (connection != null) {
        IDataAccess da = connection.BD();
        while (da != null) {
          if (da is IWarningsSupport) {
            List<SQLWarning> so = ((IWarningsSupport)da).GetWarnings();
            if (so != null) {
              ret.AddRange(so);
            }
          }
          da = da.GetNext();
        }
      }
      return ret;
    }

    /// <summary>
    /// Walks the same chain as GetWarnings and clears warnings on each link that supports them.
    /// </summary>
    public void ClearWarnings() {
      Xv connection = this.Connection.X();
      if (connection != null) {
        IDataAccess da = connection.BD();
        while (da != null) {
          if (da is IWarningsSupport) {
            ((IWarningsSupport)da).ClearWarnings();
          }
          da = da.GetNext();
        }
      }
    }

    /// <summary>
    /// Parsers are cached per command text, compared ordinally, so texts differing only in case
    /// get separate parsers.
    /// </summary>
    internal override global::EvdeFen.Sql.SqlParser GetSqlParser(string commandText)
    {
      string key = commandText;
      global::EvdeFen.Sql.SqlParser sqlStatement;

      // Each text is parsed once per command; later calls with the same text reuse the stored
      // parser. A null text makes the dictionary throw ArgumentNullException.
      if (_sqlParsers.TryGetValue(key, out sqlStatement))
      {
        return sqlStatement;
      }
      else
      {
        _sqlParsers.Add(key, global::EvdeFen.Sql.SqlParser.Parse(commandText));
        return _sqlParsers[key];
      }
    }

    /// <summary>
    /// Fills Parameters from metadata and requires a non-empty CommandText. For stored procedures
    /// it reads the ProcedureParameters schema and maps PARAMETER_MODE "OUT" to Output and "INOUT"
    /// to InputOutput, ignoring case; any other or missing mode gives Input. Any other command type
    /// leaves Parameters unchanged. All failures are rethrown through DbExceptionFactory.t.
    /// </summary>
    internal void FillDeriveParameters()
    {
      string commandText = this.CommandText;
      if (string.IsNullOrEmpty(commandText))
        throw DbExceptionFactory.w(500, CH.c("{0} property has not been initialized", new object[] { nameof(CommandText) }));

      try
      {

        if (this._commandType == 4)
        {
          // Existing parameters are discarded rather than merged.
          parameters.Clear();
          DataTable schema = this.Connection.GetSchema(dcp210L.SchemaCollectionNames.ProcedureParameters, new string[] { commandText });
          foreach (DataRow p in schema.Rows)
          {
            string name = p["PARAMETER_NAME"] as string;
            DbType dbType = TypeConversions.U(p["PROVIDER_TYPE"] as Type);
            AccessParameter param = new AccessParameter(name, dbType);
            string mode = p["PARAMETER_MODE"] as string;
            ParameterDirection direction = ParameterDirection.Input;
            if (mode != null)
            {
              const StringComparison comparisonType = StringComparison.InvariantCultureIgnoreCase;
              if (mode.Equals("OUT", comparisonType))
              {
                direction = ParameterDirection.Output;
              }
              else if (mode.Equals("INOUT", comparisonType))
              {
                direction = ParameterDirection.InputOutput;
              }
            }
            param.Direction = direction;
            parameters.Add(param);
          }
        }
        else if (_commandType == 1)
        {
          // Prepare returns early without an open connection; Parameters is still cleared, so it
          // stays empty when no statement exists.
          Prepare();
          parameters.Clear();

          if(_adoStatement != null && _adoStatement.t() != null && _adoStatement.t().GetStatement() != null)
          {
            var statement = _adoStatement.t().GetStatement();
            var parameterList = new List<QueryParameter>();
            SqlUtilities.CollectParameters(statement, parameterList);
            foreach (QueryParameter p in parameterList)
            {
              // Names that appear more than once in the statement produce a single parameter, e.g.
              // one name used in two places yields one entry.
              if (!parameters.Contains(p.GetName()))
              {
                AccessParameter param = new AccessParameter(p.GetName(), p.GetOriginalValue(), TypeConversions.G(p.GetDataType()));
                parameters.Add(param);
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        throw DbExceptionFactory.t(ex);
      }
    }
    
    /// <summary>
    /// Converts Parameters into the cached QueryParameterCollection, one entry per parameter in
    /// list order.
    /// </summary>
    internal override QueryParameterCollection DeriveParameters()
    {
        QueryParameterCollection qParams = _parameterCache;
        AccessParameterCollection parameters = this.Parameters;

        // For a procedure call whose first parameter name starts with "?", parameters are put in
        // the procedure's own slot order: each slot takes the first parameter that tZ.a matches.
        // Slots with no match and unmatched parameters are dropped. E.g. matchedIndexes {1, -1}
        // yields a list holding only Parameters[1].
        if (this._adoStatement is ProcedureCallStatement && this.Parameters.Count > 0 && this.Parameters[0].p().StartsWith("?"))
        {
            ProcedureParameterList pmap = ((ProcedureCallStatement)this._adoStatement).o();
            int sz = pmap.n().Tf();
            int[] matchedIndexes = new int[sz];
            for (int j = 0; j < sz; j++)
            {
              SpParameterInfo spParameter = pmap.K(j);
              matchedIndexes[j] = -1;
              for (int i = 0; i < this.Parameters.Count; i++)
              {
                AccessParameter p = this.Parameters[i];
                if (tZ.a(p.p(), 1, spParameter.GetParameterName(), 0))
                {
                  matchedIndexes[j] = i;
                  break;
                }
              }
            }
            parameters = new AccessParameterCollection();
            for (int i = 0; i < sz; i++)
            {
                if (matchedIndexes[i] >= 0)
                  parameters.Add(this.Parameters[matchedIndexes[i]]);
            }
        }

        // The cache is resized to the parameter count, so slots from an earlier, longer run are
        // not sent.
        qParams.SetSize(parameters.Count);

        int count = 0;
        string datetimeFormat = getDatetimeFormat();
        foreach (AccessParameter parameter in parameters)
        {
            int direction = 1;
           // Codes sent to the statement: Input 0, Output 1, InputOutput 2; ReturnValue falls to
           // the default and is sent as 1.
           switch (parameter.Direction)
           {
              case System.Data.ParameterDirection.Input: 
                direction = 0; 
                break;
              case System.Data.ParameterDirection.InputOutput: 
                direction = 2; 
                break;
              case System.Data.ParameterDirection.Output: 
                direction = 1; 
                break;
              default: 
                direction = 1; 
                break;
           }

          object val = parameter.Value;
          if(parameter.Value is System.DateTime)
          {
              System.DateTime dateTime = (System.DateTime)parameter.Value;
              if (Connection != null) {
                  // When the connection's aul.p flag is set, non-UTC values go to UTC; otherwise
                  // UTC values go to local time. DateTimeKind.Unspecified counts as non-UTC, so
                  // ToUniversalTime treats it as local time.
                  bool convertToUTC = this.Connection.X().aul.p;
                  if (convertToUTC && dateTime.Kind != DateTimeKind.Utc)
                  {
                      dateTime = dateTime.ToUniversalTime();
                  }
                  else if (!convertToUTC && dateTime.Kind == DateTimeKind.Utc)
                  {
                      dateTime = dateTime.ToLocalTime();
                  }
              }
              val = new StatementDateTime(dateTime);
          }
          else if(parameter.Value is System.TimeSpan)
          {
              System.TimeSpan timeSpan = (System.TimeSpan)parameter.Value;
              // A TimeSpan becomes a DateTime by adding its ticks to the DateConstants.AccessDayZeroTicks tick base. The
              // value is then flagged as time-only with KG(2).
              System.DateTime dateTime = new System.DateTime(timeSpan.Ticks + DateConstants.AccessDayZeroTicks);
              val = new StatementDateTime(dateTime);
              ((StatementDateTime)val).KG(2);
          }
          else if(parameter.Value is DBNull)
          {
              // DBNull is sent as null, which also makes the type fall back to 13 below.
              val = null;
          }

          if(val is StatementDateTime)
          {
              // An explicit DbType overrides the default: DateTime sets KG(0), Date KG(1), Time
              // KG(2). A TimeSpan value with DbType.DateTime therefore ends with KG(0).
              if(DbType.DateTime == parameter.DbType) {
                ((StatementDateTime)val).KG(0);
              }
              else if(DbType.Date == parameter.DbType) {
                ((StatementDateTime)val).KG(1);
              }
              else if(DbType.Time == parameter.DbType) {
                ((StatementDateTime)val).KG(2);
              }
          }

          // A null value keeps 13; DbType.Object infers the type from the runtime type of the
          // value; any other DbType sends its own enum number.
          int type = 13;
          if(val != null) 
            type = parameter.DbType == DbType.Object ? (int)TypeConversions.U(val.GetType()) : (int)parameter.DbType;

          QueryParameter qp = qParams.Get(count);
          // Slots in the cache are reused by index, and a QueryParameter is created only when the
          // slot is empty.
          if (qp == null) 
          {
              qp = new QueryParameter(parameter.o(), type, direction, val);
              qParams.Set(count, qp);
          } 
          else 
          {
              qp = qParams.Get(count);
              qp.SetName(parameter.o());
              qp.SetDataType(type);
              qp.SetDirection(direction);
              qp.SetValue(val);
          }
          // A null format, which means no connection or no option set, leaves the parameter's
          // format as it was.
          if(datetimeFormat != null) qp.SetDatetimeFormat(datetimeFormat);          
          count++;
        }
        return qParams;
    }
    
    
    

        object ICloneable.Clone()
        {
          // Uses the copy constructor, so the clone gets cloned parameters but no statement.
          return new AccessCommand(this);
        }
    
    protected override void Dispose(bool disposing) {
      if (disposing) {
        
        bool flag1 = false;
        
        try {
          // Locks on the command itself, not on SyncObject.
          Monitor.Enter(this, ref flag1);
          
          if (_adoStatement != null) {
            // Errors while releasing the statement are swallowed so disposal always continues to
            // null the fields.
            try { _adoStatement.qL(); } catch { }
            _adoStatement = null;
          }
          _sqlParsers = null;
          // After disposal Parameters returns null, so no later execution can run.
          parameters = null;
          _parameterCache = null;
        }
        finally {
          if (flag1)
            Monitor.Exit(this);
        }
        
      }
      base.Dispose(disposing);
    }

      /// <summary>
      /// A single static instance shared by all commands, used whenever the command's connection
      /// has no usable X().
      /// </summary>
      private static AccessDataConnection DEFAULT_CONNECTION = new AccessDataConnection(LbE.etm);


    /// <summary>
    /// Throws code 240 when Connection is null. Picks the live connection and its statement
    /// factory, or the shared fallback when X() is null or its F() is false. Then it creates,
    /// replaces or rebinds the statement, and opens or initializes the connection when needed.
    /// </summary>
    private void VerifyConnectionPresentAndOpen()
    {
      
      if (Connection == null)
        throw DbExceptionFactory.Q(240);
      

      Xv connection = Connection.X();
      CommandStatementFactory cnc;
      
      if(connection == null || !connection.F())
      {
        connection = DEFAULT_CONNECTION;
        cnc = connection.Bz();
      }
      else
      {
        cnc = Connection.n();
      }
      
      if (_adoStatement == null)
      {
        _adoStatement = cnc.OL(connection, _commandType, _commandText);
        _adoStatement.E(_commandTimeout);
      }
      else if (_commandText != null && !_commandText.Equals(_adoStatement.t().GetOriginal()))
      {
        _adoStatement.qL();
        _adoStatement = cnc.OL(connection, _commandType, _commandText);
        _adoStatement.E(_commandTimeout);
      }
      else
      {
        // Same text: the statement is kept but rebound when it points at a different connection
        // object, e.g. after the fallback was used earlier.
        if (_adoStatement.y() != connection)
          _adoStatement.V(connection);
      }

      // The flags are read once, before any opening, and are reused for the later 4-bit check.
      int flags = _adoStatement.qj();
      if(!connection.F())
      {
        // Open the connection if it is not present.
        if ((flags & 2) > 0)
          Connection.Open();
        else
          Connection.Initialize();
        
        // After Open or Initialize the statement is rebound to the connection's current X() and
        // its setup calls run again, so it no longer depends on the fallback.
        _adoStatement.V(Connection.X());
        _adoStatement.vm(_adoStatement.t());
        _adoStatement.l(_adoStatement.Q());
        _adoStatement.qr();
      }
      
      // Bit 4 of the flags triggers Connection.w() whether or not the connection was just opened.
      if ((flags & 4) > 0)
        Connection.w();
    }

    /// <summary>
    /// Only attached for CommandBehavior.CloseConnection; closing the reader releases the statement
    /// and then closes Connection.
    /// </summary>
    private void OnDataReaderClosed(object sender, EventArgs e)
    {
      if (this._adoStatement != null)
        this._adoStatement.qL();
      if (this.Connection != null)
        this.Connection.Close();
    }

    /// <summary>
    /// The sender must be an ISPResultSet or the cast throws. Each Output, InputOutput or
    /// ReturnValue parameter is read by its o() name and DbType; result-set values are wrapped in
    /// an AccessDataReader.
    /// </summary>
    private void OnSPOutputResultFetched(object sender, EventArgs e)
    {
      ISPResultSet resultSet = (ISPResultSet)sender;
      // After Dispose, parameters is null and nothing is copied.
      if(parameters != null)
      {
        foreach (AccessParameter param in parameters)
        {
          if (param.Direction == ParameterDirection.Output || param.Direction == ParameterDirection.InputOutput ||
             param.Direction == ParameterDirection.ReturnValue)
          {
            try
            {
              param.Value = resultSet.GetOutputValue(param.o(), (int)param.DbType);

              if(param.Value is IResultSet) 
              {
                AccessDataReader rs = new AccessDataReader((IResultSet)param.Value, param.o(), TypeConversions.d(CommandBehavior.Default));
                rs.E();
                param.Value = rs;
              }
            }
            catch (Exception) { }
          }
        }
      }
    }
    
    /// <summary>
    /// Returns null without a connection; otherwise returns the connection's
    /// SourceDatetimeStringFormat option, defaulting to null, which DeriveParameters applies to
    /// every parameter.
    /// </summary>
    private string getDatetimeFormat() {

      if(this.Connection == null)
      {
        return null;
      }
      return this.Connection.X().ON(global::EvdeFen.Sql.DbOptions.SourceDatetimeStringFormat, null);
    }
  }
}
