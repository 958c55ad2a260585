/*
 * Adds row-level conditions to SELECT queries before they run, when the connection is not
 * unrestricted. Every query statement in the parsed tree is gathered first, nested ones included.
 * For each statement, its own equality filters are recorded in columnFilters. The restrictions
 * returned for its main table and each joined table are then trimmed, typed and injected into its
 * WHERE clause by a tree-walking modifier. columnFilters is rebuilt per statement and cleared
 * together with tableRowLimits once all statements are handled.
 */
using System;
using System.Data;
using EvdeFen.Sql;
using StatementType = EvdeFen.Sql.StatementType;
using RSSBus;

namespace SharePointConnector
{
  internal partial class RowAccessProxy : ProxyIDataAccess
  {
    public override IResultSet ExecuteQuery(IDataStatement dataStatement, QueryParameterCollection queryParams, int limit)
    {
      IResultSet resultSet;
      // Restrictions are added to the parsed query before base.ExecuteQuery runs the same
      // statement; unrestricted connections skip this step entirely.
      if (!connection.IsUnrestricted())
        CollectTableRestrictions(dataStatement.GetQuery());
      resultSet = base.ExecuteQuery(dataStatement, queryParams, limit);
      return resultSet;
    }
    public virtual void CollectTableRestrictions(SQLQuery query)
    {
      // Only SELECT statements are restricted; every other statement type passes through
      // unchanged.
      if (query.GetQuery().GetStatementType() != StatementType.SELECT)
        return;

      // Yields the top-level statement and every nested query statement, each parent before its
      // subqueries.
      var parseResult = new QueryStatementCollector(query.GetQuery());
      var parsedList = parseResult.CollectQueries();
      foreach (var parsed in parsedList)
      {
        // Reset per statement so equality filters in one subquery do not hide restrictions for
        // another; within one statement they accumulate across the main table and its joins.
        columnFilters = new StringMap<string, ColumnFilter>();
        if (parsed.GetTable()!=null)
        {
          ApplyTableRestrictions(parsed, parsed.GetTable().GetName(), parsed.GetTable().GetAlias());
          foreach (var join in parsed.GetJoins())
            ApplyTableRestrictions(parsed, join.GetTable().GetName(), join.GetTable().GetAlias());
        }
      }
      // Both maps are emptied after the pass, so any entries in tableRowLimits serve this call
      // only.
      columnFilters = new StringMap<string, ColumnFilter>();
      tableRowLimits = new StringMap<string, int>();
    }
    /// <summary>
    /// Records the statement's equality filters, then fetches the table's restrictions and drops
    /// those already covered by the query or beyond the row limit. Each remaining one is injected
    /// by its own AccessConditionInjector.
    /// </summary>
    public virtual void ApplyTableRestrictions(SqlQueryStatement statement, string tableName, string tableAlias)
    {
      if (statement.GetCriteria()!= null)
      {
        CollectColumnFilters(statement.GetCriteria(), tableAlias);
        
      }
      // GetRestrictionsForTable returns null here, so nothing is injected unless an override
      // supplies restrictions.
      var listOfGetAttributesInfo = GetRestrictionsForTable(tableName);
      if(listOfGetAttributesInfo!= null && listOfGetAttributesInfo.Count >0)
      {
        // Trimming happens before types are chosen, so restrictions that later turn out to be None
        // still count against the per-table limit.
        listOfGetAttributesInfo = SetupDataCallingParameters(tableName, tableAlias, listOfGetAttributesInfo);
        var postfixCallCount = 0;
        var resultList = new StringList<TableRestriction>(); 
        foreach (var item in listOfGetAttributesInfo)
        {
          item.Type = SelectRestrictionType(item, connection);
          // Of the ValueList and SubQuery restrictions only the first is kept; later ones are
          // counted but dropped. Condition and ConnectionProperty restrictions are all kept, and
          // None is discarded.
          if (item.Type==RestrictionType.ValueList || item.Type== RestrictionType.SubQuery)
          {
            if(postfixCallCount == 0)
              resultList.Add(item);
            postfixCallCount++;
          }
          else if(item.Type != RestrictionType.None)
            resultList.Add(item);
        }
        foreach (var result in resultList)
          new AccessConditionInjector(connection, tableName, tableAlias, result).Apply(statement);
      }
    }
    /// <summary>
    /// Walks a WHERE expression recursively and records each column = value or column IN value
    /// comparison. AND conditions are always descended, and OR conditions only when requireAndLogic
    /// is false. A NOT subtree is skipped entirely. The result is always false and callers ignore
    /// it; the effect is the entries added to columnFilters.
    /// </summary>
    public virtual bool CollectColumnFilters(SqlExpression expr, string tableAlias)
    {
      if(expr is SqlCondition)
      {
        var condition = (SqlCondition)expr;
        if (!requireAndLogic || condition.GetLogicOp() == SqlLogicalOperator.And) 
        {
          CollectColumnFilters(condition.GetLeft(), tableAlias);
          CollectColumnFilters(condition.GetRight(), tableAlias);
        }
      }
      else if (expr is SqlConditionNot) 
        return false;
      else if(expr is SqlCriteria)
      {
        var criteria = (SqlCriteria)expr;
        var op = criteria.GetOperator();
        if (IsEqualityOperator(op))
        {
          SqlGeneralColumn column = null;
          SqlExpression otherSide = null;

          if (criteria.GetLeft() is SqlGeneralColumn)
          {
            column = (SqlGeneralColumn)criteria.GetLeft();
            otherSide = criteria.GetRight();
          }
          else if (criteria.GetRight() is SqlGeneralColumn)
          {
            column = (SqlGeneralColumn)criteria.GetRight();
            otherSide = criteria.GetLeft();
          }
          // Comparisons whose other side does not evaluate to a value are not recorded.
          if (column != null && otherSide != null && otherSide.Evaluate() != null)
          {
            SqlTable table = column.GetTable();
            var sqlAttributes = new ColumnFilter();
            sqlAttributes.SetColumnName(column.GetColumnName());
            sqlAttributes.SetValue(otherSide.Evaluate().GetValueAsString(null));
            sqlAttributes.SetTable(table);
            sqlAttributes.SetComparison(op);
            // A column with no table is stored under its lowercased bare name, and
            // HasRestrictedColumn treats such a filter as matching any alias.
            if (table!= null)
            {
              // The key prefers the column's own table alias, then its table name, then the alias
              // being restricted; for example t.Status = 'Open' is stored under T.STATUS.
              string qualifiedKey = StringUtil.Coalesce(StringUtil.Coalesce(table.GetAlias(), table.GetName()), tableAlias);
              columnFilters.Set(QualifyColumnName(qualifiedKey, sqlAttributes.GetColumnName()), sqlAttributes);
            }
            else
              columnFilters.Set(sqlAttributes.GetColumnName().ToLower(), sqlAttributes);
          }
        }
      }
      return false;
    }
    public virtual bool IsEqualityOperator(ComparisonType op)
    {
      return op == ComparisonType.EQUAL || op == ComparisonType.IN;
    }
    /// <summary>
    /// Joins table and column with a dot and uppercases the result; ("t", "id") gives T.ID, while
    /// an empty table gives just ID.
    /// </summary>
    protected internal virtual string QualifyColumnName(string table, string column)
    {
      column = StringUtil.Coalesce(column, "");
      string rtnValue = StringUtil.IsNullOrEmpty(table) ? column : table + "." + column;
      return StringUtil.ToUpper(rtnValue);
    }
    /// <summary>
    /// Tells whether the query already filters this column for this table, trying the qualified key
    /// first and then the bare name. A filter without a table matches any alias; otherwise its
    /// table alias must equal tableAlias, ignoring case.
    /// </summary>
    protected internal bool HasRestrictedColumn(string tableAlias, string columnName)
    {
      columnName = StringUtil.Coalesce(columnName, "").ToLower();
      ColumnFilter sqlAttributes = columnFilters.Get(QualifyColumnName(tableAlias, columnName));
      if (sqlAttributes == null)
        sqlAttributes = columnFilters.Get(columnName);
      if (sqlAttributes == null)
        return false;
      else
        return sqlAttributes.GetTable() == null || StringUtil.EqualsIgnoreCase(sqlAttributes.GetTable().GetAlias(), tableAlias);
    }
    public virtual StringList<TableRestriction> GetRestrictionsForTable(string table)
    {
      return null;
    }
    /// <summary>
    /// Picks the first type that fits, in this order. No LookupTable gives Condition, and a
    /// non-empty connection property gives ConnectionProperty. Non-empty Values gives ValueList, a
    /// LookupColumn gives SubQuery, and anything else is None.
    /// </summary>
    private static RestrictionType SelectRestrictionType(TableRestriction attributes, ConnectionInfo connectionInfo)
    {
      RestrictionType rtnValue;
      if(StringUtil.IsNullOrEmpty(attributes.LookupTable))
        rtnValue = RestrictionType.Condition;
      else if(attributes.PropertyName != null && !StringUtil.IsNullOrEmpty(connectionInfo.GetConnectionProperty(attributes.PropertyName)))
        rtnValue = RestrictionType.ConnectionProperty;
      else if(attributes.Values != null && attributes.Values.Length >0)
        rtnValue = RestrictionType.ValueList;
      else if(!StringUtil.IsNullOrEmpty(attributes.LookupColumn))
        rtnValue = RestrictionType.SubQuery;
      else
        rtnValue = RestrictionType.None;
      return rtnValue;
    }
    /// <summary>
    /// Keeps restrictions on columns the query does not already filter, up to the table's row
    /// limit, which defaults to 1. Filtered columns count toward the limit first. With the default
    /// limit and restrictions on A and B: if the query filters A, none is kept; if it filters
    /// neither, only A is kept.
    /// </summary>
    private StringList<TableRestriction> SetupDataCallingParameters(string tableName, string tableAlias, StringList<TableRestriction> filteredList)
    {
      StringList<TableRestriction> filterList = new StringList<TableRestriction>();
      int index = 0;
      var limitOfRecordsPerTable = tableRowLimits.ContainsKey(tableName.ToLower())? tableRowLimits.Get(tableName.ToLower()) : 1;
      foreach (TableRestriction attirbutes in filteredList)
      {
        if (HasRestrictedColumn(tableAlias, attirbutes.ColumnName))
        {
          index++;
        }
      }
      foreach (TableRestriction attirbutes in filteredList)
      {
        if (HasRestrictedColumn(tableAlias, attirbutes.ColumnName) || index >= limitOfRecordsPerTable)
          continue;
        filterList.Add(attirbutes);
        index++;
      }
      return filterList;
    }

    /// <summary>
    /// Walks a statement tree and ANDs one restriction's condition into the WHERE clause of each
    /// statement whose tables include the target name and alias. The condition is added at most
    /// once per statement, and any subquery it generates is recorded so the walk leaves it
    /// untouched.
    /// </summary>
    private sealed class AccessConditionInjector : SqlModifier
    {
      StringList<SqlTable> tablesVisited = new StringList<SqlTable>();
      StringList<SqlStatement> processedQueries = new StringList<SqlStatement>();
      ConnectionInfo connectionInfo;
      string tableName;
      string tableAlias;
      TableRestriction restriction;
      bool restrictionApplied;
      public AccessConditionInjector(ConnectionInfo connectionInfo, string tableName, string tableAlias, TableRestriction restriction)
      {
        this.connectionInfo = connectionInfo;
        this.tableName = tableName;
        this.tableAlias = tableAlias;
        this.restriction = restriction;
      }
      public void Apply(SqlStatement statement)
      {
        try
        {
          Modify(statement);
        }
        catch (Exception ex)
        {
          // Any failure during the walk is rethrown as an RSBException carrying the full stack
          // trace text.
          throw new RSBException("", StringUtil.ToStackTraceString(ex));
        }
      }
      /// <summary>
      /// State is saved and reset for each nested statement, so every subquery gets its own table
      /// list and its own chance to receive the condition. It is then restored so the outer
      /// statement continues where it left off.
      /// </summary>
      protected override bool Modify(SqlStatement statement)
      {
        bool savedApplied = restrictionApplied;
        StringList<SqlTable> savedTables = tablesVisited;
        restrictionApplied = false;
        tablesVisited = new StringList<SqlTable>();
        bool rtnValue;
        // Subqueries generated by this instance are skipped and left unchanged.
        if (processedQueries.Contains(statement))
          rtnValue = false;
        else
          rtnValue = base.Modify(statement);
        restrictionApplied = savedApplied;
        tablesVisited = savedTables;
        return rtnValue;
      }
      protected override SqlTable Visit(SqlTable table)
      {
        tablesVisited.Add(table);
        SqlTable rtnValue = base.Visit(table);
        return rtnValue;
      }
      protected override SqlConditionNode Visit(SqlConditionNode node)
      {
        // Only a criteria clause in a statement whose visited tables already include the target
        // gets the condition; restrictionApplied prevents a second copy in the same statement.
        if (_clause == CLAUSE_TYPE.CRITERIA && !restrictionApplied && IsTargetTableVisited())
        {
          restrictionApplied = true;
          SqlConditionNode condition = BuildCondition();
          if (condition is SqlConditionInSelect)
            processedQueries.Add(((SqlConditionInSelect)condition).GetRightQuery());
          // An empty WHERE becomes the condition alone; an existing one becomes (existing) AND
          // condition.
          node = node == null ? condition : new SqlCondition(node, SqlLogicalOperator.And, condition);
        }
        SqlConditionNode rtnValue = base.Visit(node);
        return rtnValue;
      }
      private bool IsTargetTableVisited()
      {
        bool found = false;
        foreach (var table in tablesVisited)
          found |= StringUtil.EqualsIgnoreCase(table.GetName(), tableName) && StringUtil.EqualsIgnoreCase(table.GetAlias(), tableAlias);
        return found;
      }
      private static string EscapeLiteral(string value)
      {
        // Doubles single quotes so a value stays one quoted literal; it's becomes it''s.
        return value == null ? null : value.Replace("'", "''");
      }
      private SqlConditionNode BuildCondition()
      {
        PathBuilder builder = new PathBuilder();
        // A throwaway SELECT is built and parsed only to get its WHERE criteria. The placeholders
        // are {0} alias, {1} column, {2} lookup table, {3} lookup column and {4} extra filter;
        // {5} onward hold literal values.
        string tableReference = StringUtil.IsNullOrEmpty(tableAlias)
          ? "[" + tableName + "]"
          : "[" + tableName + "] AS [" + tableAlias + "]";
        string[] literalValues = new string[0];
        if (restriction.Type == RestrictionType.Condition)
          builder.Append("Select * From ").Append(tableReference).Append(" {4}");
        else if (restriction.Type == RestrictionType.ConnectionProperty)
        {
          literalValues = new string[] { EscapeLiteral(connectionInfo.GetConnectionProperty(restriction.PropertyName)) };
          builder.Append("Select * From ").Append(tableReference).Append(" WHERE [{0}].[{1}] = '{5}'");
        }
        else if (restriction.Type == RestrictionType.ValueList)
        {
          literalValues = new string[restriction.Values.Length];
          builder.Append("Select * From ").Append(tableReference).Append(" WHERE [{0}].[{1}] IN (");
          for (int i = 0; i < restriction.Values.Length; i++)
          {
            literalValues[i] = EscapeLiteral(restriction.Values[i]);
            // For Values {"a","b"} this appends '{5}','{6}', and formatArgs positions 5 and 6
            // receive the escaped values.
            builder.Append(i == 0 ? "" : ",").Append("'{" + (5 + i) + "}'");
          }
          builder.Append(")");
        }
        else if (restriction.Type == RestrictionType.SubQuery)
          builder.Append("Select * From ").Append(tableReference).Append(" WHERE [{0}].[{1}] IN (SELECT [{2}].[{3}] FROM [{2}] {4})");
        // formatArgs holds the five fixed arguments followed by the literals, so placeholder
        // indexes from {5} on line up with literalValues.
        string[] formatArgs = new string[5 + literalValues.Length];
        new string[] { tableAlias, restriction.ColumnName, restriction.LookupTable, restriction.LookupColumn, StringUtil.Coalesce(restriction.Filter, "") }.CopyTo(formatArgs, 0);
        literalValues.CopyTo(formatArgs, 5);
        string query = StringUtil.Format(builder.ToString(), formatArgs);
        SqlParser parser = SqlParser.Parse(query);
        // The text is parsed and normalized with connection metadata and the ResolveTableAlias
        // option before its criteria are handed back for grafting.
        parser.Normalize(NormalizationOption.BuildNormalizationOption(new string[] { "ResolveTableAlias" }), new ConnectionMetadata(connectionInfo));
        return parser.GetSelect().GetCriteria();
      }
    }

    /// <summary>
    /// Walks the parsed tree without changing it and records each SqlQueryStatement it meets. A
    /// statement is added before its children are visited, so outer queries precede their
    /// subqueries.
    /// </summary>
    private sealed class QueryStatementCollector : SqlModifier
    {
      StringList<SqlQueryStatement> collectedQueries = new StringList<SqlQueryStatement>();
      SqlParser rootParser;
      public QueryStatementCollector(SqlParser parsedQuery)
      {
        rootParser = parsedQuery;
      }
      protected override bool Modify(SqlStatement statement)
      {
        bool rtnValue;
        if (statement is SqlQueryStatement)
          collectedQueries.Add((SqlQueryStatement)statement);
        rtnValue = base.Modify(statement);
        return rtnValue;
      }
      public StringList<SqlQueryStatement> CollectQueries()
      {
        try
        {
          Modify(rootParser);
        }
        catch (Exception ex)
        {
          // Any failure during the walk is rethrown as an RSBException carrying the full stack
          // trace text.
          throw new RSBException("", StringUtil.ToStackTraceString(ex));
        }
        StringList<SqlQueryStatement> returnValue = collectedQueries;
        return returnValue;
      }
    }
  }
}
