/*
 * Rewrites parsed SELECT statements for the SharePoint provider and merges the results of UNION
 * queries. OverClauseRewriter turns each windowed formula column that has only a PARTITION BY into
 * a grouped derived table, joined back on the partition columns. CrossApplyRewriter replaces each
 * CROSS APPLY chain with inner joins to generated one-column subqueries whose names start with
 * "_ca1234567890". Both rewriters work on clones and return null when they leave a query
 * unchanged. UnionResultSet runs the left query and then the right, returns top rows before bottom
 * rows, converts bottom values to the top column types and, for plain UNION, skips repeated bottom
 * rows.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;

namespace SharePointDataProvider
{
  /// <summary>
  /// Example: SELECT a, SUM(x) OVER (PARTITION BY a) AS s FROM t becomes a select of a and the
  /// derived table's s, where the derived table is SELECT SUM(x) AS s FROM t GROUP BY a, joined on
  /// a equal to its a. A null result means the statement is used as it is.
  /// </summary>
  internal sealed class OverClauseRewriter : RewriterBase
  {
    public OverClauseRewriter(IDataStatement iDataStatement, IFunctionResolver iFunctionResolver) : base(iDataStatement, iFunctionResolver)
    {
    }

    protected override SqlQueryStatement Rewrite(IDataStatement iDataStatement)
    {
      // Only a plain select is rewritten; any other statement kind returns null at once.
      SqlQueryStatement sqlQueryStatement = iDataStatement.GetQuery().GetQuery().GetSelect();
      if (!(sqlQueryStatement is SqlSelectStatement))
      {
        return (SqlQueryStatement) null;
      }
      SqlCollection<SqlColumn> columns = sqlQueryStatement.GetColumns();
      // Stays null until a formula column with an OVER clause is found, so null after the loop
      // means there is nothing to rewrite.
      ItemList<SqlFormulaColumn> overColumns = (ItemList<SqlFormulaColumn>) null;
      foreach (SqlColumn current in columns)
      {
        if (current is SqlFormulaColumn)
        {
          SqlFormulaColumn formulaColumn = (SqlFormulaColumn) current;
          SqlOverClause overClause = formulaColumn.GetOverClause();
          if (overClause == null)
          {
            continue;
          }
          if (overColumns == null)
          {
            overColumns = new ItemList<SqlFormulaColumn>();
          }
          // One OVER column failing the ColumnNameHelper.h check on its function name abandons the
          // whole rewrite, even if other OVER columns pass.
          if (!ColumnNameHelper.h(formulaColumn.GetColumnName()))
          {
            return (SqlQueryStatement) null;
          }
          overColumns.Add(formulaColumn);
        }
      }
      if (overColumns == null)
        return (SqlQueryStatement) null;
      SqlCollection<SqlExpression> groupBy = sqlQueryStatement.GetGroupBy();
      // GROUP BY together with OVER raises an error instead of returning null, so such a query
      // fails rather than running unrewritten.
      if (groupBy != null && groupBy.Size() > 0)
        throw new Exception("Cannot use GROUP BY in a query containing OVER clause.");
      // Only this clone receives the new column list and FROM table; the original statement stays
      // untouched and supplies a fresh clone for each partition subquery.
      SqlSelectStatement sqlSelectStatement = (SqlSelectStatement) sqlQueryStatement.Clone();
      SqlCollection<SqlColumn> columns1 = sqlSelectStatement.GetColumns();
      ItemList<SqlTable> partitionTables = new ItemList<SqlTable>();
      ItemList<SqlConditionNode> joinConditions = new ItemList<SqlConditionNode>();
      // The enumerator is disposed in the finally block, including when the loop returns null
      // early.
      ItemEnumerator<SqlFormulaColumn> enumerator = overColumns.j();
      try
      {
        while (enumerator.MoveNext())
        {
          SqlFormulaColumn sqlFormulaColumn1 = enumerator.Current;
          SqlOverClause overClause = sqlFormulaColumn1.GetOverClause();
          SqlCollection<SqlExpression> partitionClause = overClause.GetPartitionClause();
          SqlCollection<SqlOrderSpec> orderClause = overClause.GetOrderClause();
          // An ORDER BY or frame inside OVER is not handled; returning null discards all partition
          // tables built in earlier iterations.
          if (orderClause != null && orderClause.Size() > 0)
            return (SqlQueryStatement) null;
          if (overClause.GetFrameClause() != null)
            return (SqlQueryStatement) null;
          string prefix = sqlFormulaColumn1.GetAlias();
          // The suffix is the number of partition tables built so far, so names stay distinct: the
          // second OVER column gets "_partition1" even if it uses the same function as the first.
          string partitionName = ParameterNameHelper.j(sqlFormulaColumn1.GetColumnName()) + "_partition" + partitionTables.GetCount();
          // Rebuilt from name, alias and parameters only, so no OVER clause is passed into the
          // subquery.
          SqlFormulaColumn sqlFormulaColumn2 = new SqlFormulaColumn(sqlFormulaColumn1.GetColumnName(), prefix, sqlFormulaColumn1.GetParameters());
          SqlCollection<SqlColumn> collection = new SqlCollection<SqlColumn>();
          collection.Add((SqlColumn) sqlFormulaColumn2);
          SqlSelectStatement sqlSelectStatement1 = (SqlSelectStatement) sqlQueryStatement.Clone();
          sqlSelectStatement1.SetColumns(collection);
          // The partition expressions become the subquery's GROUP BY, and the outer ORDER BY is
          // not carried into it.
          sqlSelectStatement1.SetGroupByClause(partitionClause, false);
          sqlSelectStatement1.SetOrderBy(new SqlCollection<SqlOrderSpec>());
          SqlTable sqlTable1 = new SqlTable((SqlQueryStatement) sqlSelectStatement1, partitionName, partitionName);
          // The position is looked up in the original list by reference, because columns1 holds
          // clones. The column at the same index in columns1 is replaced by a reference to the
          // derived table's column under the formula's alias, so select-list order is kept.
          for (int index = 0; index < columns.Size(); ++index)
          {
            if (columns.Get(index) == sqlFormulaColumn1)
            {
              SqlColumn sqlColumn = (SqlColumn) new SqlGeneralColumn(sqlTable1, prefix);
              columns1.RemoveAt(index);
              columns1.Add(index, sqlColumn);
              break;
            }
          }
          ItemList<SqlCriteria> criteria = new ItemList<SqlCriteria>();
          // Each partition expression must be a plain column; an expression such as a+1 abandons
          // the rewrite. Two clones are made: one goes into the collection handed to SetColumns,
          // the other is the left side of an equality with the derived table's column of the same
          // alias.
          foreach (SqlExpression sqlExpression in partitionClause)
          {
            if (!(sqlExpression is SqlColumn))
              return (SqlQueryStatement) null;
            SqlColumn sqlColumn1 = (SqlColumn) sqlExpression.Clone();
            SqlColumn sqlColumn2 = (SqlColumn) sqlExpression.Clone();
            collection.Add(sqlColumn2);
            criteria.Add(new SqlCriteria((SqlExpression) sqlColumn1, ComparisonType.EQUAL, (SqlExpression) new SqlGeneralColumn(sqlTable1, sqlColumn1.GetAlias())));
          }
          SqlConditionNode sqlConditionNode = (SqlConditionNode) null;
          // Criteria are combined left to right with AND. For partitions a, b and c this gives ((a
          // = p.a AND b = p.b) AND c = p.c). With no partition columns, the condition stays null.
          if (criteria.Hm() > 0)
          {
            sqlConditionNode = criteria.am(0);
            for (int index = 1; index < criteria.Hm(); ++index)
              sqlConditionNode = (SqlConditionNode) new SqlCondition(sqlConditionNode, SqlLogicalOperator.And, (SqlConditionNode) criteria.am(index));
          }
          partitionTables.Add(sqlTable1);
          joinConditions.Add(sqlConditionNode);
        }
      }
      finally
      {
        if (enumerator != null)
          ((IDisposable) enumerator).Dispose();
      }
      SqlJoin sqlJoin = (SqlJoin) null;
      // The chain is built from the last partition table backwards. Each TableJoiner.I call
      // receives one table and the chain built so far, so the first partition table ends up first
      // in the chain.
      for (int index = partitionTables.Hm() - 1; index >= 0; --index)
      {
        SqlTable table = TableJoiner.I(partitionTables.am(index), sqlJoin);
        SqlConditionNode conditionNode = joinConditions.am(index);
        sqlJoin = new SqlJoin(JoinType.INNER, table, conditionNode);
      }
      SqlCollection<SqlTable> tables = sqlSelectStatement.GetTables();
      // Records whether the FROM had a single table before joins are added; only then is this.A
      // called on the new first table.
      bool flag = tables.Size() == 1;
      // Joins between the original tables are stored on the preceding table, so walking backwards
      // rebuilds each one with its own join type and condition. The partition chain ends up after
      // them. A missing join between two listed tables returns null.
      for (int index = tables.Size() - 1; index >= 1; --index)
      {
        SqlTable table = TableJoiner.I(tables.Get(index), sqlJoin);
        SqlJoin join = tables.Get(index - 1).GetJoin();
        if (join == null)
          return (SqlQueryStatement) null;
        sqlJoin = new SqlJoin(join.GetJoinType(), table, join.GetCondition());
      }
      SqlTable firstTable = TableJoiner.I(tables.Get(0), sqlJoin);
      sqlSelectStatement.SetColumns(columns1);
      sqlSelectStatement.SetTable(firstTable);
      if (flag)
        this.A(firstTable);
      return (SqlQueryStatement) sqlSelectStatement;
    }
  }
}
namespace SharePointDataProvider
{
  internal sealed class CrossApplyRewriter : RewriterBase
  {
    /// <summary>
    /// Recognises the derived tables that RewriteTable creates, by the name prefix it gives them.
    /// </summary>
    public static bool IsCrossApplyTable(SqlTable table)
    {
      return table != null && table.GetName() != null && table.GetName().StartsWith("_ca1234567890");
    }

    /// <summary>
    /// The first loop pushes each apply in order, qualifies its parameters, and pushes its alias
    /// and output column names so that later applies see earlier ones. The second loop pops in
    /// reverse and rebuilds the chain from the last apply. Once one apply is rebuilt, every earlier
    /// one is rebuilt too, because its successor has changed. Both tracking stacks are popped once
    /// per apply, which returns them to their entry depth.
    /// </summary>
    private static SqlTable NormalizeCrossApplies(SqlTable sqlTable, TrackingStack<string> aliasOfTables, TrackingStack<string[]> oneOutParNumOfTables)
    {
      TrackingStack<SqlCrossApply> crossApplies = new TrackingStack<SqlCrossApply>();
      for (SqlCrossApply crossApply = sqlTable.GetCrossApply(); crossApply != null; crossApply = crossApply.GetCrossApply())
      {
        crossApplies.N(crossApply);
        CrossApplyRewriter.QualifyParameters(crossApply.GetTableValuedFunction(), aliasOfTables, oneOutParNumOfTables);
        // When SqlNameHelper.E holds for the alias, the function's name stands in as the alias.
        aliasOfTables.N(SqlNameHelper.E(crossApply.GetAlias()) ? crossApply.GetTableValuedFunction().GetColumnName() : crossApply.GetAlias());
        string[] strArray = new string[crossApply.GetColumnDefinitions().Size()];
        for (int index = 0; index < crossApply.GetColumnDefinitions().Size(); ++index)
        {
          SqlColumnDefinition columnDefinition = crossApply.GetColumnDefinitions().Get(index);
          strArray[index] = columnDefinition.ColumnName;
        }
        oneOutParNumOfTables.N(strArray);
      }
      bool flag = false;
      SqlCrossApply crossApply1 = (SqlCrossApply) null;
      while (crossApplies.j() > 0)
      {
        SqlCrossApply crossApply = crossApplies.w();
        SqlCollection<SqlColumnDefinition> columnDefinitions = crossApply.GetColumnDefinitions();
        // An apply is rebuilt when a later one was rebuilt, when SqlNameHelper.E holds for its
        // alias, or when it declares no columns.
        if (flag || SqlNameHelper.E(crossApply.GetAlias()) || columnDefinitions.Size() == 0)
        {
          string alias = crossApply.GetAlias();
          // A STRING_SPLIT apply without declared columns gets a single "value" column of
          // varchar(2000).
          if (columnDefinitions.Size() == 0 && SqlNameHelper.h(crossApply.GetTableValuedFunction().GetColumnName(), "STRING_SPLIT"))
            columnDefinitions.Add(new SqlColumnDefinition()
            {
              ColumnName = "value",
              DataType = "varchar",
              ColumnSize = "2000"
            });
          crossApply1 = new SqlCrossApply(crossApply.GetTableValuedFunction(), alias, columnDefinitions, crossApply1);
          flag = true;
        }
        else
          crossApply1 = crossApply;
        aliasOfTables.w();
        oneOutParNumOfTables.w();
      }
      // Returns the input table unchanged when nothing was rebuilt. Otherwise it returns a copy
      // with every property kept except the new apply chain and no PIVOT.
      return !flag ? sqlTable : new SqlTable(sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName(), sqlTable.GetAlias(), sqlTable.GetJoin(), sqlTable.GetNestedJoin(), sqlTable.GetQuery(), sqlTable.GetTableValueFunction(), crossApply1, (SqlPIVOT) null);
    }

    /// <summary>
    /// Parameters are replaced in place only when QualifyExpression returns a different object, so
    /// unchanged parameters keep their identity. Nested formulas are handled through the recursion
    /// in QualifyExpression.
    /// </summary>
    private static void QualifyParameters(SqlFormulaColumn formula, TrackingStack<string> aliasOfTables, TrackingStack<string[]> oneOutParNumOfTables)
    {
      SqlCollection<SqlExpression> parameters = formula.GetParameters();
      for (int index = 0; index < parameters.Size(); ++index)
      {
        SqlExpression expression1 = parameters.Get(index);
        SqlExpression expression2 = CrossApplyRewriter.QualifyExpression(expression1, aliasOfTables, oneOutParNumOfTables);
        if ((object) expression1 != (object) expression2)
        {
          parameters.RemoveAt(index);
          parameters.Add(index, expression2);
        }
      }
    }

    /// <summary>
    /// Only non-wildcard general columns with no table get a new, qualified column. Nested formulas
    /// are updated in place and returned as the same object.
    /// </summary>
    private static SqlExpression QualifyExpression(SqlExpression sqlExpression, TrackingStack<string> aliasOfTables, TrackingStack<string[]> oneOutParNumOfTables)
    {
      if (sqlExpression is SqlFormulaColumn)
        CrossApplyRewriter.QualifyParameters((SqlFormulaColumn) sqlExpression, aliasOfTables, oneOutParNumOfTables);
      else if (!(sqlExpression is SqlWildcardColumn) && sqlExpression is SqlGeneralColumn)
      {
        SqlGeneralColumn sqlGeneralColumn = (SqlGeneralColumn) sqlExpression;
        if (sqlGeneralColumn.GetTable() == null)
        {
          if (aliasOfTables.j() > 1)
            ColumnNameHelper.y(sqlGeneralColumn.GetColumnName(), (SqlTable) null);
          // The new table carries only the name returned by aliasOfTables.t(0). The column's name,
          // alias, value expression and alias flag are copied across.
          SqlTable sqlTable = new SqlTable(aliasOfTables.t(0));
          sqlGeneralColumn = new SqlGeneralColumn(sqlTable, sqlGeneralColumn.GetColumnName(), sqlGeneralColumn.GetAlias(), sqlGeneralColumn.GetValueExpr(), sqlGeneralColumn.HasAlias());
          sqlExpression = (SqlExpression) sqlGeneralColumn;
        }
      }
      return sqlExpression;
    }

    public CrossApplyRewriter(IDataStatement iDataStatement, IFunctionResolver iFunctionResolver) : base(iDataStatement, iFunctionResolver)
    {
    }

    /// <summary>
    /// Recurses down the join chain first, so joined tables are rewritten before this one. This
    /// table's alias and a "*" output list are pushed for the duration of the call and popped in
    /// the finally block. Returns null when neither this table nor any table joined to it has a
    /// CROSS APPLY.
    /// </summary>
    private static SqlTable RewriteTable(SqlTable sqlTable, Dialect dialect, SqlCollection<SqlValueExpression> parameterList, HashSet<string> aliasOfValidTableValuedFunction, TrackingStack<string> aliasOfTables, TrackingStack<string[]> oneOutParNumOfTables)
    {
      aliasOfTables.N(sqlTable.HasAlias() ? sqlTable.GetAlias() : sqlTable.GetName());
      oneOutParNumOfTables.N(new string[1]{ "*" });
      SqlTable result;
      try
      {
        SqlJoin join = sqlTable.GetJoin();
        if (join != null)
        {
          SqlTable table1 = CrossApplyRewriter.RewriteTable(join.GetTable(), dialect, parameterList, aliasOfValidTableValuedFunction, aliasOfTables, oneOutParNumOfTables);
          if (table1 != null)
          {
            // The rewritten join keeps its type, condition, each flag and outer flag.
            join = new SqlJoin(join.GetJoinType(), table1, join.GetCondition(), join.IsEach(), join.HasOuter());
            if (!sqlTable.HasCrossApply())
              return new SqlTable(sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName(), sqlTable.GetAlias(), join);
          }
        }
        if (!sqlTable.HasCrossApply())
          return (SqlTable) null;
        sqlTable = CrossApplyRewriter.NormalizeCrossApplies((SqlTable) sqlTable.Clone(), aliasOfTables, oneOutParNumOfTables);
        int num = 1;
        TrackingStack<SqlCrossApply> crossApplies = new TrackingStack<SqlCrossApply>();
        for (SqlCrossApply crossApply = sqlTable.GetCrossApply(); crossApply != null; crossApply = crossApply.GetCrossApply())
          crossApplies.N(crossApply);
        // The applies are popped last first. The last apply therefore gets suffix 1 and is joined
        // directly onto the table's original join chain. Each earlier apply wraps the chain built
        // so far in an INNER join with no condition.
        int count = crossApplies.j();
        while (crossApplies.j() > 0)
        {
          SqlCrossApply crossApply = crossApplies.w();
          SqlCollection<SqlExpression> collection = new SqlCollection<SqlExpression>();
          SqlFormulaColumn sqlFormulaColumn = (SqlFormulaColumn) crossApply.GetTableValuedFunction().Clone();
          string alias = crossApply.GetAlias();
          // An apply for which SqlNameHelper.E holds on its alias is accepted only if it is the
          // table's only apply. Other aliases are recorded in lower case so that Rewrite can match
          // them regardless of case.
          if (SqlNameHelper.E(alias))
          {
            if (count > 1)
              throw new Exception("Table-valued function '" + sqlFormulaColumn.GetColumnName() + "' in CROSS APPLY clause requires an alias");
          }
          else
            aliasOfValidTableValuedFunction.Add(alias.ToLower());
          SqlCollection<SqlColumnDefinition> columnDefinitions = crossApply.GetColumnDefinitions();
          if (columnDefinitions.Size() > 0)
          {
            // The argument list is OUTPARNUM, then P1..Pn as qualified output names, then
            // INPARNUM, then the function's arguments, then CA as the SQL text of this apply
            // alone. Example: f(a, b) AS x (c1, c2) gives OUTPARNUM 2, P1 "x.c1", P2 "x.c2",
            // INPARNUM 2, a, b, CA.
            collection.Add((SqlExpression) new SqlConstantColumn("OUTPARNUM", new SqlValueExpression(new SqlValue(11, (object) columnDefinitions.Size(), (SourceDataTimeFormats) null))));
            for (int index1 = 0; index1 < columnDefinitions.Size(); ++index1)
            {
              SqlColumnDefinition columnDefinition = columnDefinitions.Get(index1);
              string str = SqlNameHelper.E(alias) ? columnDefinition.ColumnName : alias + "." + columnDefinition.ColumnName;
              SqlConstantColumn sqlConstantColumn = new SqlConstantColumn("P" + (object) (index1 + 1), new SqlValueExpression(new SqlValue(SqlValueType.STRING, str)));
              collection.Add((SqlExpression) sqlConstantColumn);
            }
            collection.Add((SqlExpression) new SqlConstantColumn("INPARNUM", new SqlValueExpression(new SqlValue(11, (object) sqlFormulaColumn.GetParameters().Size(), (SourceDataTimeFormats) null))));
            foreach (SqlExpression sqlExpression in sqlFormulaColumn.GetParameters())
              collection.Add((SqlExpression) sqlExpression.Clone());
            // The apply is rebuilt with no successor, so the CA text covers only this one apply.
            SqlCrossApply sqlCrossApply1 = new SqlCrossApply(crossApply.GetTableValuedFunction(), crossApply.GetAlias(), crossApply.GetColumnDefinitions(), (SqlCrossApply) null);
            string sql = SqlBuilder.CreateBuilder().BuildCrossApply(sqlCrossApply1);
            if (sql == null)
              throw new Exception(TableValueFunctionReader.ErrorMessage);
            SqlConstantColumn sqlConstantColumn1 = new SqlConstantColumn("CA", new SqlValueExpression(new SqlValue(SqlValueType.STRING, sql)));
            collection.Add((SqlExpression) sqlConstantColumn1);
          }
          else
            collection.Add((SqlExpression) sqlFormulaColumn);
          // Declared columns select the TableValueFunctionReader.FunctionName wrapper; otherwise
          // SqlColumnKinds.D wraps the cloned function as its only argument.
          string functionName = columnDefinitions.Size() > 0 ? TableValueFunctionReader.FunctionName : SqlColumnKinds.D;
          SqlFormulaColumn sqlFormulaColumn1 = new SqlFormulaColumn(functionName, sqlFormulaColumn.GetAlias(), collection);
          SqlCollection<SqlColumn> collection1 = new SqlCollection<SqlColumn>();
          collection1.Add((SqlColumn) sqlFormulaColumn1);
          // The subquery shares the outer statement's dialect and parameter list, so parameters
          // used in the apply arguments resolve against the same values.
          SqlSelectStatement sqlSelectStatement = (SqlSelectStatement) new ParameterizedSelect(new SqlSelectStatement(dialect), false);
          sqlSelectStatement.SetParameterList(parameterList);
          sqlSelectStatement.SetColumns(collection1);
          string tableName = "_ca1234567890" + (object) num++;
          // The subquery reads from a "#DUMMY" table under the apply's alias.
          sqlSelectStatement.SetTable(new SqlTable("#DUMMY", alias));
          SqlTable table = new SqlTable((string) null, (string) null, tableName, alias, join, (SqlTable) null, (SqlQueryStatement) sqlSelectStatement, (SqlFormulaColumn) null, (SqlCrossApply) null, (SqlPIVOT) null);
          join = new SqlJoin(JoinType.INNER, table, (SqlConditionNode) null);
        }
        result = new SqlTable(sqlTable.GetCatalog(), sqlTable.GetSchema(), sqlTable.GetName(), sqlTable.GetAlias(), join);
      }
      finally
      {
        aliasOfTables.w();
        oneOutParNumOfTables.w();
      }
      return result;
    }

    protected override SqlQueryStatement Rewrite(IDataStatement iDataStatement)
    {
      SqlQueryStatement sqlQueryStatement = iDataStatement.GetQuery().GetQuery().GetSelect();
      if (!(sqlQueryStatement is SqlSelectStatement))
        return (SqlQueryStatement) null;
      // The FROM table is taken from the original statement before cloning. RewriteTable works on
      // its own clones wherever it rebuilds.
      SqlTable table = sqlQueryStatement.GetTable();
      HashSet<string> stringSet = new HashSet<string>();
      TrackingStack<string> tableAliases = new TrackingStack<string>();
      TrackingStack<string[]> outputColumns = new TrackingStack<string[]>();
      sqlQueryStatement = (SqlQueryStatement) sqlQueryStatement.Clone();
      SqlTable sqlTable = CrossApplyRewriter.RewriteTable(table, sqlQueryStatement.GetDialectProcessor(), sqlQueryStatement.GetParameterList(), stringSet, tableAliases, outputColumns);
      if (sqlTable == null)
        return (SqlQueryStatement) null;
      SqlCollection<SqlColumn> collection = new SqlCollection<SqlColumn>();
      // A selected column whose pseudo table carries a recorded apply alias is rebuilt against a
      // plain table of that alias, keeping its name and alias. All other columns are cloned.
      foreach (SqlColumn sqlColumn1 in sqlQueryStatement.GetColumns())
      {
        SqlColumn sqlColumn2 = sqlColumn1;
        if (sqlColumn1.GetTable() != null && sqlColumn1.GetTable().IsPseudoTable())
        {
          string alias = sqlColumn1.GetTable().GetAlias();
          if (alias != null && stringSet.Contains(alias.ToLower()))
            sqlColumn2 = (SqlColumn) new SqlGeneralColumn(new SqlTable(alias), sqlColumn1.GetColumnName(), sqlColumn1.GetAlias());
        }
        collection.Add(sqlColumn2 == sqlColumn1 ? (SqlColumn) sqlColumn1.Clone() : sqlColumn2);
      }
      sqlQueryStatement.SetColumns(collection);
      sqlQueryStatement.SetTable(sqlTable);
      return sqlQueryStatement;
    }

    /// <summary>
    /// Always passes false to the base class, whatever value b has.
    /// </summary>
    protected override ResultSetPlan CreatePlan(QueryPlan plan, PlanOptions options, bool b)
    {
      ResultSetPlan resultSetPlan = base.CreatePlan(plan, options, false);
      return resultSetPlan;
    }
  }
}
namespace SharePointDataProvider
{
  internal class UnionResultSet : ResultSetBase
  {
    private IResultSet topResult;
    private IResultSet bottomResult;
    private SqlQueryStatement topQuery;
    private SqlQueryStatement bottomQuery;
    /// <summary>
    /// Created only for UnionType.UNION. The structural comparer lets object[] row keys match
    /// element by element rather than by reference.
    /// </summary>
    private System.Collections.Hashtable seenRows;
    private ColumnInfo[] topColumns;
    private ColumnInfo[] bottomColumns;
    /// <summary>
    /// Set by RewindBottomResult and cleared when the bottom result runs out; ReadNextRow reads
    /// bottom rows only while it is true.
    /// </summary>
    private bool readingBottom;
    /// <summary>
    /// Maps lower-cased column aliases, and names that differ from them, to column metadata.
    /// MergeColumnMetadata fills it and PrepareTableMapping passes it to the context.
    /// </summary>
    private ColumnMap<string, ItemList<ColumnInfo>> columnsByName = new ColumnMap<string, ItemList<ColumnInfo>>();

    /// <summary>
    /// The base class is given the left query's table. EXCEPT and INTERSECT are rejected when the
    /// object is constructed, before any query runs.
    /// </summary>
    internal UnionResultSet(IDataAccess iDataAccess, QueryPlan plan, SqlSelectUnionStatement sqlSelectUnionStatement, JoinType joinType, JoinOptions joinOptions)
      : base(iDataAccess, plan, sqlSelectUnionStatement.GetLeft().GetTable(), joinType, joinOptions)
    {
      UnionType unionType = sqlSelectUnionStatement.GetUnionType();
      if (unionType == UnionType.EXCEPT || unionType == UnionType.INTERSECT)
        throw new Exception(string.Concat((object) unionType) + " is not supported.");
      if (unionType == UnionType.UNION)
        this.seenRows = new System.Collections.Hashtable(System.Collections.StructuralComparisons.StructuralEqualityComparer);
      this.topQuery = sqlSelectUnionStatement.GetLeft();
      this.bottomQuery = sqlSelectUnionStatement.GetRight();
    }

    protected override void CloseBottomResult(IResultSet iResultSet)
    {
      base.CloseBottomResult(iResultSet);
      if (this.bottomResult == null)
        return;
      this.bottomResult.Close();
    }

    protected override IResultSet ExecuteUnion(ExecutionContext context, SqlTable sqlTable, ColumnInfo[] columnInfos, DataRow row, int maxRows)
    {
      // e carries a failure into the finally block, so QueryLog.w receives either the exception or
      // the result. throw rethrows the exception without altering its stack trace. The bottom
      // query runs only after the top one succeeds, so e is still null there.
      Exception e = (Exception) null;
      try
      {
        QueryLog.y("*** Executing top union query *** ");
        this.topResult = this.I(this.topQuery, row, maxRows, context);
      }
      catch (Exception ex)
      {
        e = ex;
        throw;
      }
      finally
      {
        QueryLog.w(e, this.topResult);
      }
      // When am.s(maxRows) holds and SqlNameHelper.h matches the two queries' table names, the
      // bottom query runs with a row limit of 2.
      if (am.s(maxRows))
      {
        SqlTable table1 = this.topQuery.GetTable();
        SqlTable table2 = this.bottomQuery.GetTable();
        if (SqlNameHelper.h(table1.GetName(), table2.GetName()))
          maxRows = 2;
      }
      try
      {
        QueryLog.y("*** Executing bottom union query *** ");
        this.bottomResult = this.I(this.bottomQuery, row, maxRows, context);
      }
      catch (Exception ex)
      {
        e = ex;
        throw;
      }
      finally
      {
        QueryLog.w(e, this.bottomResult);
      }
      // Only the top result goes back to the base class; the bottom result stays in the field and
      // ReadNextRow reads it.
      return this.topResult;
    }

    /// <summary>
    /// ExecuteUnion must have run first, because the bottom metadata is read from bottomResult
    /// here.
    /// </summary>
    protected override ColumnInfo[] GetColumnMetadata(IResultSet a, ExecutionContext c)
    {
      this.topColumns = base.GetColumnMetadata(a, c);
      this.bottomColumns = this.bottomResult.GetMetadata();
      this.MergeColumnMetadata();
      return this.topColumns;
    }

    /// <summary>
    /// Columns are paired by position. Size rule: a negative top size is kept, and otherwise the
    /// bottom size wins when it is larger or negative. For example, top 50 with bottom 100 gives
    /// 100, top 50 with bottom -1 gives -1, and top -1 with bottom 100 keeps -1.
    /// </summary>
    private void MergeColumnMetadata()
    {
      if (this.topColumns.Length != this.bottomColumns.Length)
      {
        string format = "Queries combined using a UNION must have an equal number of items in their target lists. Top query items: {0}. Bottom query items: {1}";
        throw new Exception(string.Format(format, (object) this.topColumns.Length, (object) this.bottomColumns.Length));
      }
      ColumnMap<string, ItemList<ColumnInfo>> byColumnName = new ColumnMap<string, ItemList<ColumnInfo>>();
      for (int index = 0; index < this.topColumns.Length; ++index)
      {
        ColumnInfo columnInfo1 = this.topColumns[index];
        ColumnInfo columnInfo2 = this.bottomColumns[index];
        ColumnInfo column = columnInfo1;
        int columnSize1 = columnInfo1.GetColumnSize();
        int columnSize2 = columnInfo2.GetColumnSize();
        if (!(columnSize1 < 0 || columnSize1 >= columnSize2 && columnSize2 >= 0))
        {
          int columnSize = columnSize2;
          column = (ColumnInfo) new MetaInfo(column.GetOrdinal(), column.GetCatalogName(), column.GetSchemaName(), column.GetTableName(), column.GetTableAlias(), column.GetColumnName(), column.GetColumnAlias(), column.GetDataType(), 0, columnSize, column.GetPrecision(), column.GetScale(), column.GetIsDbGenerated(), column.GetIsOwnedByDB(), column.GetIsHidden(), column.GetIsNullable(), column.GetIsReadonly(), column.GetIsKey(), column.GetIsAutoIncrement(), column.GetDescription(), column.GetReference(), InfoUtilities.CloneExtraInfo(column));
        }
        string columnName = column.GetColumnName();
        string columnAlias = column.GetColumnAlias();
        if (SqlNameHelper.E(columnAlias))
          columnAlias = columnName;
        // Aliases are added first, and names that differ from their alias go to a side map. A name
        // is copied across only when no alias already uses that key, so a column aliased "title"
        // takes priority over another column named Title.
        string lower1 = columnAlias.ToLower();
        string lower2 = columnName.ToLower();
        this.AddColumn(this.columnsByName, lower1, column, true);
        if (!SqlNameHelper.h(lower2, lower1))
          this.AddColumn(byColumnName, lower2, column, false);
      }
      foreach (string key in byColumnName.Q())
      {
        if (!this.columnsByName.ContainsKey(key))
          this.columnsByName.N(key, byColumnName.l(key));
      }
    }

    /// <summary>
    /// With allowExistingKey false, an existing key is left as it is. With true, the column is
    /// appended unless an entry already has the same name and alias under SqlNameHelper.h.
    /// </summary>
    private void AddColumn(ColumnMap<string, ItemList<ColumnInfo>> map, string key, ColumnInfo column, bool allowExistingKey)
    {
      ItemList<ColumnInfo> columnList;
      if (map.ContainsKey(key))
      {
        if (!allowExistingKey)
          return;
        columnList = map.l(key);
        ItemEnumerator<ColumnInfo> enumerator = columnList.j();
        try
        {
          while (enumerator.MoveNext())
          {
            ColumnInfo columnInfo = enumerator.Current;
            if (SqlNameHelper.h(columnInfo.GetColumnName(), column.GetColumnName()) && SqlNameHelper.h(columnInfo.GetColumnAlias(), column.GetColumnAlias()))
              return;
          }
        }
        finally
        {
          if (enumerator != null)
            ((IDisposable) enumerator).Dispose();
        }
      }
      else
      {
        columnList = new ItemList<ColumnInfo>();
        map.N(key, columnList);
      }
      columnList.Add(column);
    }

    /// <summary>
    /// Maps the single union table to the merged alias map, so outer references resolve to the top
    /// columns.
    /// </summary>
    protected override void PrepareTableMapping(SqlTable sqlTable, ExecutionContext context, ColumnInfo[] columnInfos)
    {
      ItemList<SqlTable> n = new ItemList<SqlTable>();
      n.Add(sqlTable);
      context.H(false, false, n, this.columnsByName, columnInfos, 0);
    }

    /// <summary>
    /// Switches reading to the bottom result. Clearing the seen-row set means duplicates are
    /// detected afresh for the next pass.
    /// </summary>
    protected override void RewindBottomResult(IResultSet iResultSet)
    {
      base.RewindBottomResult(iResultSet);
      this.bottomResult.Absolute(onw.q);
      this.readingBottom = true;
      if (this.seenRows == null)
        return;
      this.seenRows.Clear();
    }

    protected override DataRow ReadNextRow(IResultSet iResultSet, DataRow row)
    {
      // Top rows come from the base class and are never skipped, even when they repeat. Their keys
      // are recorded only so that matching bottom rows can be skipped.
      DataRow topRow = base.ReadNextRow(iResultSet, row);
      if (topRow != null)
      {
        if (this.seenRows != null)
          this.seenRows[this.GetRowKey(iResultSet)] = null;
        return topRow;
      }
      bool flag;
      do
      {
        // The row is cleared before each bottom attempt, so values from a skipped duplicate do not
        // remain in it.
        row.Clear();
        if (!this.readingBottom || !this.bottomResult.Next())
        {
          this.readingBottom = false;
          return (DataRow) null;
        }
        int columnCount = this.bottomResult.GetColumnCount();
        // Each value is converted and tagged with the top column's type. Indexing topColumns by
        // the bottom column count relies on MergeColumnMetadata having checked that the counts are
        // equal.
        for (int columnIndex = 0; columnIndex < columnCount; ++columnIndex)
          row.Vn(new DataValue(this.ConvertBottomValue(columnIndex, this.bottomResult.GetValue(columnIndex)), this.topColumns[columnIndex].GetDataType()));
        // For UNION, bottom rows whose values match a top row or an earlier bottom row are skipped.
        object[] key = this.seenRows == null ? null : this.GetRowKey(this.bottomResult);
        flag = key != null && this.seenRows.ContainsKey(key);
        if (key != null)
          this.seenRows[key] = null;
      }
      while (flag);
      return row;
    }

    private object ConvertBottomValue(int index, object value)
    {
      // Values are converted only when the types differ. The conversion uses the top column's
      // type and scale, matching the top column's type that the row value is tagged with.
      if (this.topColumns[index].GetDataType() == this.bottomColumns[index].GetDataType())
        return value;
      return ValueConverter.h(true).N(ValueConverter.h(true).LK(value), this.topColumns[index].GetDataType(), this.topColumns[index].GetScale());
    }

    // The values of the result's current row, the bottom ones converted as in the row; the seen-row set
    // compares them value by value.
    private object[] GetRowKey(IResultSet resultSet)
    {
      object[] key = new object[resultSet.GetColumnCount()];
      for (int index = 0; index < key.Length; ++index)
        key[index] = resultSet == this.bottomResult ? this.ConvertBottomValue(index, resultSet.GetValue(index)) : resultSet.GetValue(index);
      return key;
    }

    /// <summary>
    /// The watcher goes on both results, but on the bottom one only if the bottom query has already
    /// run.
    /// </summary>
    protected override void AddPageWatchers(IResultSet iResultSet, INextPageWatcher nextPageWatcher)
    {
      iResultSet.AddNextPageWatcher(nextPageWatcher);
      if (this.bottomResult == null)
        return;
      this.bottomResult.AddNextPageWatcher(nextPageWatcher);
    }
  }
}
