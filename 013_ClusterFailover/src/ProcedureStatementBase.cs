/*
 * Runs stored-procedure statements. It lazily loads the procedure's parameter metadata and maps
 * the statement's parameter expressions onto procedure parameters. It renames supplied query
 * parameters to match, optionally checks them strictly, then executes through a prepared
 * statement, or locally for a fixed set of procedure names. Procedure, ParameterProcedure and
 * ParameterExpressions are filled together by LoadProcedure, and the getters trigger it on first
 * use. ExecuteResultSet binds before executing, so loading happens on demand there. The
 * parametersValidated and executionMode fields make the existence check and the mode choice run
 * once per instance.
 */
using EvdeFen.Sql;
using System;
using System.Data;

namespace Cluster.Failover
{
  internal class ProcedureStatementBase : CommandBase
  {
    /// <summary>
    /// Procedure holds every parameter the procedure declares, in declared order.
    /// </summary>
    protected internal ProcedureInfo Procedure;
    /// <summary>
    /// ParameterProcedure and ParameterExpressions are parallel lists: entry i of
    /// ParameterProcedure is the procedure parameter that statement expression i is bound to. Only
    /// parameters of type 1, 2 or 4 enter them.
    /// </summary>
    protected internal ProcedureInfo ParameterProcedure;

    protected internal ExpressionList<SqlValueExpression> ParameterExpressions;
    /// <summary>
    /// Set after ValidateProcedureExists has run once, even if it threw, so the check is never
    /// repeated.
    /// </summary>
    private bool parametersValidated = false;

    #region Cached values
    /// <summary>
    /// -1 means not yet computed; GetExecutionMode then stores 0 for local execution or 1 for
    /// prepared execution.
    /// </summary>
    private int executionMode = -1;
    #endregion

    public ProcedureStatementBase()
      : base()
    {
    }

    /// <summary>
    /// If LoadProcedure leaves the field null, every call runs LoadProcedure again.
    /// </summary>
    public ProcedureInfo GetProcedure()
    {
      if (null == this.Procedure)
        LoadProcedure();
      return this.Procedure;
    }

    public ProcedureInfo GetParameterProcedure()
    {
      if (null == this.ParameterProcedure)
        LoadProcedure();
      return this.ParameterProcedure;
    }

    public ExpressionList<SqlValueExpression> GetParameterExpressions()
    {
      if (null == ParameterExpressions)
        LoadProcedure();
      return ParameterExpressions;
    }

    /// <summary>
    /// Binding runs first so parameter names are resolved before preparing. A prepared statement is
    /// reused only when both PreparedStatement and Prepared are set. Otherwise a new SQLQuery is
    /// prepared, and a ProcedureBinder gets a chance to bind against this statement. A null result
    /// means the procedure was not found; the local path skips that check.
    /// </summary>
    protected internal override IResultSet ExecuteResultSet
    (
    )
    {
      BindParameters();

      IDataAccess o_DataAccess = base.GetDataAccess();

      IResultSet ret;
      if (0 == GetExecutionMode())
      {
        ret = ExecuteLocalProcedure();
      }
      else
      {
        if (null != PreparedStatement && null != Prepared)
        {
          ret = o_DataAccess.ExecuteQuery(PreparedStatement, base.L, GetBehavior());
        }
        else
        {
          SQLQuery statement = new SQLQuery(Query, base.GetResultType(), null, null);
          PreparedStatement = PrepareStatement(o_DataAccess, statement);
          if (PreparedStatement is ProcedureBinder)
            ((ProcedureBinder)PreparedStatement).Bind(this);
          ret = o_DataAccess.ExecuteQuery(PreparedStatement, base.L, GetBehavior());
        }

        if (ret == null)
        {
          throw ErrorBuilder.Create("ExecuteException", "The \"{0}\" Stored Procedure is not found.", Query.GetOriginal());
        }
      }

      return ret;
    }

    /// <summary>
    /// Rejects execution when operation checks are on and the operation is not allowed. It also
    /// rejects it when the "readonly" property is true and procedures are not permitted in
    /// read-only mode.
    /// </summary>
    protected internal override void ValidateExecution()
    {
      base.ValidateExecution();
      if (CheckOperationAllowed && !avj.Allows(DataSourceOperation.Q))
      {
        throw ErrorBuilder.Create("SpStatement", "The provider does not allow the \"{0}\" operation.", "EXECUTE");
      }
      if (avj.GetBoolProperty("readonly", false) && !avj.AllowsProceduresWhenReadOnly())
      {
        throw ErrorBuilder.Create("ExecuteException", "The read-only data source supports only SELECT queries.");
      }
    }

    protected internal override void QualifyParameterNames
    (
    )
    {
      ValidateProcedureExists();

      {
        //
        // Anonymous parameters must be renamed to their actual names.
        //

        SqlStatement o_Statement = Query.GetStatement();
        if (o_Statement is SqlCallSPStatement)
        {
          ProcedureInfo oColumns = GetParameterProcedure();
          ExpressionList<SqlValueExpression> oValues = GetParameterExpressions();
          SqlCollection<SqlValueExpression> parameters = Query.GetStatement().GetParameterList();

          int i = 0;
          for (; i < parameters.Size(); ++i)
          {
            SqlValueExpression oValue = parameters.Get(i);
            int index = oValues.IndexOf(oValue);
            if (0 <= index)
            {
              String paramName = oColumns.GetName(index);
              // SP parameter names do not always start with "@"
              if (paramName.StartsWith("@"))
                parameters.Set(i, oValue.Clone(paramName));
              else
                // Prepend @ to the parameter name
                parameters.Set(i, oValue.Clone("@" + paramName));
            }
          }
        }
      }
    }

    /// <summary>
    /// Local execution reports no affected rows.
    /// </summary>
    public override int GetAffectedCount()
    {
      if (0 == GetExecutionMode())
        return 0;
      else
        return base.GetAffectedCount();
    }

    /// <summary>
    /// Does work only when "ValidateStoredProcedureParameters" is true and Procedure is null or
    /// empty. A failure while fetching the recordset is swallowed, so it surfaces as the "does not
    /// exist" error. The finally block marks the check done even when it throws.
    /// </summary>
    protected internal void ValidateProcedureExists()
    {
      if (!parametersValidated)
      {
        try
        {
          if (avj.GetBoolProperty("ValidateStoredProcedureParameters", false))
          {
            if (!(Procedure != null && Procedure.Count > 0))
            {
              SqlTable oTable = GetProcedureTable();
              ProcedureRecordset oRecordsetDef = null;
              try
              {
                oRecordsetDef = avj.GetProcedureRecordset(oTable.GetCatalog(), oTable.GetSchema(), oTable.GetName(), true);
              }
              catch (Exception)
              {
              }
              if (oRecordsetDef == null || oRecordsetDef.GetCount() == 0)
              {
                throw ErrorBuilder.Create("ExecuteException", "The procedure '{0}' does not exist.", oTable.GetName());
              }
            }
          }
        }
        finally
        {
          parametersValidated = true;
        }
      }
    }

    /// <summary>
    /// For callable queries, the statement's own table is used. Otherwise the original text is
    /// parsed into a three-part name. If parsing fails, the whole original text becomes the table
    /// name.
    /// </summary>
    protected internal virtual SqlTable GetProcedureTable
(
    )
    {
      if (Query.GetCallable() != null)
      {
        SqlTable table = Query.GetStatement().GetTable();
        return table;
      }
      else
      {
        String[]
          a = null;
        try
        {
          // Let's try to resolve an exact table name.
          a = ProcedureNameParser.Parse(new SqlTokenizer(Query.GetOriginal()));
        }
        catch (Exception)
        {
          return new SqlTable(Query.GetOriginal());
        }
        return new SqlTable(a[0], a[1], a[2]);
      }
    }

    /// <summary>
    /// Each supplied parameter is renamed to the procedure parameter it maps to, then checked
    /// strictly if enabled, and finally bound by the shared binder. A null parameter list skips all
    /// of this.
    /// </summary>
    protected internal virtual void BindParameters()
    {
      SqlStatement o_Statement = Query.GetStatement();

      // Check parameters
      if (base.L != null)
      {
        bool inParamsAreStrict = avj.GetBoolProperty("ValidateStoredProcedureParameters", false);

        int count2 = base.L.Size();
        for (int i = 0; i < count2; ++i)
        {
          QueryParameter
            p = base.L.Get(i);
          // A null entry fails with its position, e.g. index 2.
          if (p == null)
            throw ErrorBuilder.Create("ExecuteException", "Unable to bind the parameter: {0}.", i);

          string pname = p.GetName();
          SpParameterInfo
            o = null;
          // Names beginning with "?" are positional markers: the i-th supplied parameter takes the
          // name of the i-th "?" among the statement's parameter expressions, the marker it is
          // bound to. Any other name is resolved through the statement's parameter expressions.
          if (pname != null && pname.StartsWith("?"))
            o = FindPositionalParameter(i);
          else if (o_Statement != null)
            o = FindExpressionParameter(pname, 0);
          if (o != null)
            p.SetName(o.GetParameterName());

          if (inParamsAreStrict)
          {
            // Check to see if the parameter is a valid sp param
            pname = p.GetName();

            // Now, we extract parameter name with index notation (output parameters, e.g. @param#2)
            if (pname != null)
            {
              // Only the local copy is trimmed: "@p#2" is checked as "@p" with name style 1, and
              // "p#2" as "p" with style 0. The parameter's own name keeps the suffix.
              int index = pname.IndexOf("#");
              if (0 <= index)
              {
                pname = pname.Substring(0, index);
              }

              int paramType = 0;
              if (pname.StartsWith("@"))
                paramType = 1;

              // Strict check for parameter name (e.g. @paramName#3 or paramNamehereis#2)
              if (null == FindProcedureParameter(pname, paramType))
              {
                throw ErrorBuilder.Create("ExecuteException", "The parameter '{0}' does not exist.", pname);
              }
            }
          }
        }

        if (Query.GetStatement() != null)
          BindParameters(Query, base.L, avj.GetParameterBinding());
      }
    }

    /// <summary>
    /// Linear search over all declared parameters; the first match wins. Stored names are compared
    /// with style 0.
    /// </summary>
    protected internal SpParameterInfo FindProcedureParameter
    (
      String parameterName, int nameStyle
    )
    {
      ProcedureInfo parameters = GetProcedure();
      for (int i = 0; i < parameters.Count; ++i)
      {
        SpParameterInfo p = ((ListAccessor<SpParameterInfo>)parameters).Get(i);
        if (ExceptionFilter.ParameterNamesMatch(p.GetParameterName(), 0, parameterName, nameStyle))
          return p;
      }
      return null;
    }

    /// <summary>
    /// Finds the first expression whose name matches, with style 1 for the expression's name. It
    /// returns the ParameterProcedure entry at the same index, trying later expressions if that
    /// index is past the end. With no match it returns null.
    /// </summary>
    protected internal SpParameterInfo FindExpressionParameter
    (
      String parameterName, int nameStyle
    )
    {
      ExpressionList<SqlValueExpression> oValues = GetParameterExpressions();

      for (int i = 0; i < oValues.LJ(); ++i)
      {
        SqlValueExpression value = oValues.KR(i);

        if (ExceptionFilter.ParameterNamesMatch(value.GetParameterName(), 1, parameterName, nameStyle))
        {
          ProcedureInfo oColumns = GetParameterProcedure();
          if (i < oColumns.Count)
            return ((ListAccessor<SpParameterInfo>)oColumns).Get(i);
        }
      }

      return null;
    }

    protected internal SpParameterInfo FindPositionalParameter
    (
      int position
    )
    {
      ExpressionList<SqlValueExpression> oValues = GetParameterExpressions();
      ProcedureInfo oColumns = GetParameterProcedure();

      for (int i = 0; i < oValues.LJ() && i < oColumns.Count; ++i)
      {
        if (oValues.KR(i).IsAnonymousParameter() && position-- == 0)
          return ((ListAccessor<SpParameterInfo>)oColumns).Get(i);
      }

      return null;
    }

    /// <summary>
    /// Same search as FindProcedureParameter but limited to the bound subset in ParameterProcedure.
    /// </summary>
    protected internal SpParameterInfo FindBoundParameter
    (
      String parameterName, int nameStyle
    )
    {
      ProcedureInfo parameters = GetParameterProcedure();
      for (int i = 0; i < parameters.Count; ++i)
      {
        SpParameterInfo p = ((ListAccessor<SpParameterInfo>)parameters).Get(i);
        if (ExceptionFilter.ParameterNamesMatch(p.GetParameterName(), 0, parameterName, nameStyle))
          return p;
      }
      return null;
    }

    private int GetExecutionMode
    (
    )
    {
      // Computed once: it defaults to 1 and becomes 0 if ExceptionFilter.pO returns true for any
      // listed name with the table name. The loop never breaks or resets, so one match is enough.
      if (-1 == executionMode)
      {
        executionMode = 1;
        SqlTable oTable = GetProcedureTable();
        if (oTable != null)
        {
          // Try to pattern match each SP
          String[
          ] sps =
          {
            "sys_installtriallicense",
            "sys_activatelicense"
          };
          foreach (var sp in sps)
          {
            if (ExceptionFilter.pO(sp, oTable.GetName()))
            {
              // the SP has matched a pattern
              executionMode = 0;
            }
          }
        }
      }
      return executionMode;
    }

    /// <summary>
    /// Requires a "&lt;name&gt;.rsb" entry from the catalog, otherwise it reports the procedure as
    /// missing. Supplied parameters are passed as lower-cased names mapped to string values. The
    /// returned result set is built from zero column infos.
    /// </summary>
    private IResultSet ExecuteLocalProcedure()
    {
      SqlTable oTable = GetProcedureTable();
      ProcedureCatalog activeServices = new ProcedureCatalog(avj, null);
      ResultSource recordsetBinding = activeServices.I(oTable.GetName() + ".rsb", ProcedureCatalog.S);
      if (recordsetBinding == null)
      {
        throw ErrorBuilder.D("ExecuteException", "The procedure '{0}' does not exist.", oTable.GetName());
      }
      else
      {
        ParameterDictionary map = new ParameterDictionary();
        if (base.L != null)
        {
          int count = base.L.Size();
          for (int i = 0; i < count; ++i)
          {
            QueryParameter p = base.L.Get(i);
            map.k(p.GetName().ToLower(), p.GetValueAsString());
          }
        }

        ColumnCollector collector = new ColumnCollector();

        QueryResult result = activeServices.o(TI.I(oTable.GetName(), map), collector);
        activeServices.l(result, recordsetBinding);

        return new ResultSetBuilder(avj, null).I(new ColumnInfo[0
        ], new ColumnList<ColumnFilter>()).Y();
      }
    }

    /// <summary>
    /// The existence check runs first, then the procedure info is fetched, with any failure wrapped
    /// in DataAccessException. Only non-EXEC statements build the parallel parameter lists.
    /// </summary>
    protected internal virtual void LoadProcedure
(
    )
    {
      ValidateProcedureExists();

      if (null == this.Procedure)
      {
        SqlTable oTable = GetProcedureTable();
        try
        {
          this.Procedure = avj.GetProcedureInfo(oTable.GetCatalog(), oTable.GetSchema(), oTable.GetName());
        }
        catch (Exception e)
        {
          throw new DataAccessException("StoredProcedureStatement", ErrorMessages.GetMessage(e), e);
        }


        if (Query != null && Query.GetStatement() != null && Query.GetStatementType() != EvdeFen.Sql.StatementType.EXEC)
        {
          int count = this.Procedure.Count;
          SqlCollection<SqlValueExpression
>
            parameters = Query.GetStatement().GetParameterList();

          // check if the statement has anonymous parameters
          this.ParameterProcedure = new ProcedureInfo();
          ParameterExpressions = new ExpressionList<SqlValueExpression>(count);
          // If any statement parameter is anonymous, mapping is purely positional for the whole
          // statement; otherwise every parameter is matched by name.
          bool checkForAnonymousParameters = false;
          for (int i = 0; i < parameters.Count; ++i)
          {
            var valueExpression = parameters.Get(i);
            if (valueExpression.IsAnonymousParameter())
            {
              checkForAnonymousParameters = true;
              break;
            }
          }

          if (checkForAnonymousParameters)
          {
            for (int i = 0; i < count; ++i)
            {
              // Procedure parameters beyond those supplied must be optional or carry "default"
              // extra info. For example, with parameters (a, b), b required with no default, and
              // the statement "?", i=1 hits this branch and throws.
              if (i >= parameters.Size())
              {
                SpParameterInfo
                  o = ((ListAccessor<SpParameterInfo>)this.Procedure).Get(i);
                if (o.GetIsRequired() && o.GetExtraInfo("default") == null)
                {
                  throw ErrorBuilder.Create("ExecuteException", "The number of parameters does not match.");
                }
                continue;
              }

              var value = parameters.Get(i);
              if (value != null && value.IsParameter())
              {
                SpParameterInfo
                  o = ((ListAccessor<SpParameterInfo>)this.Procedure).Get(i);
                switch (o.GetParamType())
                {
                case 1:
                case 2:
                case 4:
                  this.ParameterProcedure.Add(o);
                  ParameterExpressions.Add(value);
                  break;
                }
              }
            }
          }
          else
          {
            // Named path: every parameter expression must name a declared parameter, or binding
            // fails immediately.
            for (int i = 0; i < parameters.Count; ++i)
            {
              var value = parameters.Get(i);
              if (value != null && value.IsParameter())
              {
                SpParameterInfo
                  o = FindProcedureParameter(value.GetParameterName(), 1);
                if (o == null)
                {
                  throw ErrorBuilder.Create("ExecuteException", "Unable to bind the parameter: {0}.", value.GetParameterName());
                }

                switch (o.GetParamType())
                {
                case 1:
                case 2:
                case 4:
                  this.ParameterProcedure.Add(o);
                  ParameterExpressions.Add(value);
                  break;
                }
              }
            }
          }
        }
        else // If it is an EXEC clause we are executing just one SP, never more (a batch SP execution is not allowed).
        {
          // Both mapping fields are always set here, so later getters do not reload.
          this.ParameterProcedure = this.Procedure;
          ParameterExpressions = new ExpressionList<SqlValueExpression>();
        }
      }
    }
  }
}
