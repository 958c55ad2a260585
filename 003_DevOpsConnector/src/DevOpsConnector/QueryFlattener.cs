/*
 * Flattens derived tables, meaning queries used as tables in FROM or in joins, into the outer
 * select of an EvdeFen.Sql statement model, and expands wildcard select-list columns.
 * QueryFlattener.Rewrite first has SubQueryVisitor run the same rewriter over every nested query,
 * so flattening works bottom-up. It then captures the outer clauses in SelectParts, checks each
 * derived table with EnsureMergeable, folds it in with MergeSubQuery, and writes the parts back.
 * TableColumnResolver maps outer references to a derived table's output aliases onto the inner
 * select-list expressions. WildcardExpander replaces wildcards with named columns taken from a
 * nested query's select list or from source-table metadata. Unions are handled by rewriting each
 * side separately.
 */
using System;
using System.Collections.Generic;

using EvdeFen.Sql;

namespace DevOpsConnector {
  /// <summary>
  /// Exceptions caught while merging joined derived tables are added to the inherited buv
  /// collection instead of stopping the rewrite.
  /// </summary>
  internal sealed class QueryFlattener : StatementVisitor {

    /// <summary>
    /// Working copy of the outer statement's clauses. MergeSubQuery mutates these fields in place,
    /// and each merged derived table adds to the same instance. Rewrite copies them back onto the
    /// statement only after all merges are done.
    /// </summary>
    private sealed class SelectParts {

      public SqlCollection<SqlColumn> Columns;
      public SqlConditionNode Criteria;
      public SqlConditionNode HavingClause;
      public SqlCollection<SqlExpression> GroupBy;
      public SqlCollection<SqlOrderSpec> OrderBy;
      public SqlExpression LimitExpr;
      public SqlExpression OffsetExpr;

      /// <summary>
      /// Called once per Rewrite, before any merge, so the first merge starts from the outer
      /// statement's own clauses.
      /// </summary>
      public static QueryFlattener.SelectParts Capture(SqlSelectStatement statement) {
        QueryFlattener.SelectParts parts = new QueryFlattener.SelectParts();
        parts.Columns = statement.GetColumns();
        parts.GroupBy = statement.GetGroupBy();
        parts.OrderBy = statement.GetOrderBy();
        parts.Criteria = statement.GetCriteria();
        parts.HavingClause = statement.GetHavingClause();
        parts.LimitExpr = statement.GetLimitExpr();
        parts.OffsetExpr = statement.GetOffsetExpr();
        return parts;
      }

    }

    public QueryFlattener(StatementVisitor parent, System.Collections.Generic.IList<System.Exception> errors) : base(parent, errors) {
    }

    /// <summary>
    /// Only query statements are changed. Unions recurse into both sides. For a plain select,
    /// nested queries are rewritten first, then the FROM derived table, then joined derived tables,
    /// and finally the collected parts are stored back.
    /// </summary>
    public override void Rewrite(EvdeFen.Sql.SqlStatement statement, EvdeFen.Sql.IDataMetadata metadata) {
      SqlQueryStatement sqlQueryStatement;
      SubQueryVisitor visitor;
      EvdeFen.Sql.SqlTable table;
      QueryFlattener.SelectParts parts;
      EvdeFen.Sql.SqlTable mergedTable;
      TableColumnResolver resolver;
      EvdeFen.Sql.SqlTable table1;
      EvdeFen.Sql.SqlJoin join;
      EvdeFen.Sql.SqlConditionNode sqlConditionNodes;
      EvdeFen.Sql.SqlJoin join1;
      EvdeFen.Sql.SqlTable sqlTable1;
      if ((object)(statement as EvdeFen.Sql.SqlQueryStatement) == null) {
        return;
      }
      // Unions take the branch at the end of this method. Everything in this block assumes a
      // non-union query, which is cast to SqlSelectStatement below.
      if ((object)(statement as EvdeFen.Sql.SqlSelectUnionStatement) == null) {
        sqlQueryStatement = (EvdeFen.Sql.SqlQueryStatement)(object)statement;
        // Nested queries are flattened before this level, so a derived table merged below is
        // already in its simplest form.
        visitor = new SubQueryVisitor(this, this.buv, metadata);
        sqlQueryStatement.Accept(visitor);
        table = sqlQueryStatement.GetTable();
        // With no FROM table there is nothing to merge. Nested queries have still been rewritten
        // by the visitor above.
        if (null == table) {
          return;
        }
        // Pivoted tables are left unmerged.
        if (table.GetPivot() != null) {
          return;
        }
        parts = QueryFlattener.SelectParts.Capture((EvdeFen.Sql.SqlSelectStatement)(object)sqlQueryStatement);
        if (table.IsNestedQueryTable()) {
          // Unlike the joined-table loop below, a failure here is not caught. It propagates to the
          // caller, and for nested statements SubQueryVisitor records it.
          QueryFlattener.EnsureMergeable(sqlQueryStatement, table.GetQuery());
          // MergeSubQuery reads catalog, schema and name from the inner query's table. A query
          // with no FROM therefore gets a placeholder table before the merge.
          if (table.GetQuery().GetTable() == null) {
            table.GetQuery().SetTable(new EvdeFen.Sql.SqlTable("NO_TABLE_QUERY_TABLE"));
          }
          mergedTable = this.MergeSubQuery(parts, table.GetQuery(), table.GetAlias());
          // Without joins, the merged table simply replaces the derived table.
          if (!table.HasJoin()) {
            table = mergedTable;
          }
          else {
            // The resolver wraps the original derived query and alias, so join conditions that
            // referred to the derived alias can be resolved against its select list.
            resolver = new TableColumnResolver(new EvdeFen.Sql.SqlTable(table.GetQuery(), table.GetAlias()));
            // Rebuilds the first join on top of the merged table, keeping the join's table, type,
            // outer and each flags, and condition.
            table = JoinHelper.K(mergedTable, table.GetJoin().GetTable(), table.GetJoin().GetJoinType(), table.GetJoin().HasOuter(), table.GetJoin().IsEach(), table.GetJoin().GetCondition());
            table1 = table;
            // Walks the whole join chain. Each condition goes through JoinHelper.F with the
            // resolver, and a new SqlJoin keeping the other join properties is passed with the old
            // join to JoinHelper.y.
            while (table1.HasJoin()) {
              join = table1.GetJoin();
              sqlConditionNodes = (SqlConditionNode)JoinHelper.F(join.GetCondition(), null, resolver);
              join1 = new EvdeFen.Sql.SqlJoin(join.GetJoinType(), join.GetTable(), sqlConditionNodes, join.IsEach(), join.HasOuter());
              table = JoinHelper.y(table, join, join1);
              table1 = join.GetTable();
            }
          }
        }
        // Second pass over the join chain of the possibly rebuilt table, merging joined derived
        // tables into the same SelectParts.
        sqlTable1 = table;
        while (sqlTable1.HasJoin()) {
          join = sqlTable1.GetJoin();
          sqlTable1 = join.GetTable();
          if (!sqlTable1.IsNestedQueryTable()) {
            continue;
          }
          // A joined derived table whose query is itself a join query is kept as a derived table.
          if (join.GetTable().GetQuery().IsJoinQuery()) {
            continue;
          }
          // A derived table that fails the check is left in place and its exception goes to buv.
          // The remaining joins are still processed.
          try {
            QueryFlattener.EnsureMergeable(sqlQueryStatement, join.GetTable().GetQuery());
          }
          catch (Exception exception) {
            this.buv.Add(exception);
            continue;
          }
          // Merging into the shared parts adds this derived table's criteria, ordering and
          // grouping to those of the outer statement and of earlier merges.
          EvdeFen.Sql.SqlTable sqlTable3 = this.MergeSubQuery(parts, sqlTable1.GetQuery(), join.GetTable().GetAlias());
          EvdeFen.Sql.SqlTable sqlTable4 = sqlTable3;
          // Re-attaches the joins that followed the derived table so the rest of the chain is not
          // lost.
          if (sqlTable1.HasJoin()) {
            sqlTable4 = JoinHelper.K(sqlTable4, sqlTable1.GetJoin().GetTable(), sqlTable1.GetJoin().GetJoinType(), sqlTable1.GetJoin().HasOuter(), sqlTable1.GetJoin().IsEach(), sqlTable1.GetJoin().GetCondition());
          }
          // The ON condition is resolved against the derived table being replaced, so references
          // to its output aliases now point at the inner expressions.
          sqlConditionNodes = (SqlConditionNode)JoinHelper.F(join.GetCondition(), null, new TableColumnResolver(new EvdeFen.Sql.SqlTable(sqlTable1.GetQuery(), sqlTable1.GetAlias())));
          SqlJoin sqlJoin = new EvdeFen.Sql.SqlJoin(join.GetJoinType(), sqlTable4, sqlConditionNodes, join.IsEach(), join.HasOuter());
          table = JoinHelper.y(table, join, sqlJoin);
        }
        // The table is set before the clauses. The group-by write keeps the statement's existing
        // each-group-by setting.
        sqlQueryStatement.SetTable(table);
        sqlQueryStatement.SetColumns(parts.Columns);
        ((EvdeFen.Sql.SqlSelectStatement)(object)sqlQueryStatement).SetHavingClause(parts.HavingClause);
        sqlQueryStatement.SetCriteria(parts.Criteria);
        sqlQueryStatement.SetOrderBy(parts.OrderBy);
        ((EvdeFen.Sql.SqlSelectStatement)(object)sqlQueryStatement).SetGroupByClause(parts.GroupBy, sqlQueryStatement.GetEachGroupBy());
        sqlQueryStatement.SetLimitExpr(parts.LimitExpr);
        sqlQueryStatement.SetOffsetExpr(parts.OffsetExpr);
        return;
      }
      // Union sides are flattened independently. The union itself is never merged into anything.
      SqlSelectUnionStatement sqlSelectUnionStatement = (EvdeFen.Sql.SqlSelectUnionStatement)(object)statement;
      this.Rewrite(sqlSelectUnionStatement.GetLeft(), metadata);
      this.Rewrite(sqlSelectUnionStatement.GetRight(), metadata);
    }

    /// <summary>
    /// Folds one derived query into parts and returns the table that replaces it. Outer expressions
    /// pass through a TableColumnResolver, which maps references to the inner output aliases. The
    /// inner query's own expressions pass through a ColumnRewriter over the same table. Inner
    /// clauses are appended after the outer ones, and inner limit and offset replace the outer
    /// ones.
    /// </summary>
    private EvdeFen.Sql.SqlTable MergeSubQuery(QueryFlattener.SelectParts parts, EvdeFen.Sql.SqlQueryStatement subQuery, string alias) {
      EvdeFen.Sql.SqlTable result;
      // When ColumnCollectionHelper.k holds for the inner select list, the having clause becomes
      // JoinHelper.X of the outer having and criteria, and the outer criteria are cleared. This
      // happens before any resolution below.
      if (ColumnCollectionHelper.k(subQuery.GetColumns())) {
        parts.HavingClause = (SqlConditionNode)JoinHelper.X((EvdeFen.Sql.SqlExpression)parts.HavingClause, (EvdeFen.Sql.SqlExpression)parts.Criteria);
        parts.Criteria = null;
      }
      // The count is read once. Set only replaces entries, so the size does not change during the
      // loop.
      int num = parts.Columns.Size();
      TableColumnResolver resolver = new TableColumnResolver(new EvdeFen.Sql.SqlTable(subQuery, alias));
      for (int i = 0; i < num; i++) {
        EvdeFen.Sql.SqlColumn sqlColumn = parts.Columns.Get(i);
        // Wildcards are skipped, and so are columns qualified with another table's alias.
        // Unqualified columns and those qualified with this alias are resolved.
        if ((object)(sqlColumn as EvdeFen.Sql.SqlWildcardColumn) != null) {
          continue;
        }
        if (sqlColumn.GetTable() != null && !StringUtil.yr(sqlColumn.GetTable().GetAlias(), alias)) {
          continue;
        }
        parts.Columns.Set(i, (SqlColumn)JoinHelper.F(sqlColumn, null, resolver));
      }
      ColumnRewriter rewriter = new ColumnRewriter(new EvdeFen.Sql.SqlTable(subQuery, alias));
      // The outer criteria are resolved first, then combined via JoinHelper.X with the inner
      // criteria, which pass through the ColumnRewriter. The having clause is built the same way,
      // except the inner having is added as is.
      parts.Criteria = (SqlConditionNode)JoinHelper.F(parts.Criteria, null, resolver);
      parts.Criteria = (SqlConditionNode)JoinHelper.X((EvdeFen.Sql.SqlExpression)parts.Criteria, JoinHelper.F(subQuery.GetCriteria(), null, rewriter));
      parts.HavingClause = (SqlConditionNode)JoinHelper.F(parts.HavingClause, null, resolver);
      parts.HavingClause = (SqlConditionNode)JoinHelper.X((EvdeFen.Sql.SqlExpression)parts.HavingClause, (EvdeFen.Sql.SqlExpression)((EvdeFen.Sql.SqlSelectStatement)(object)subQuery).GetHavingClause());
      // Only general-column sort keys can name an inner alias. A key the resolver returns as the
      // same object is left untouched.
      for (int j = 0; j < parts.OrderBy.Size(); j++) {
        EvdeFen.Sql.SqlOrderSpec sqlOrderSpec = parts.OrderBy.Get(j);
        SqlExpression sqlExpression = sqlOrderSpec.GetExpr();
        if ((object)(sqlExpression as EvdeFen.Sql.SqlGeneralColumn) == null) {
          continue;
        }
        EvdeFen.Sql.SqlColumn sqlExpression1 = (EvdeFen.Sql.SqlColumn)JoinHelper.F(sqlExpression, null, resolver);
        if ((object)sqlExpression1 == (object)sqlExpression) {
          continue;
        }
        // A resolved column that carries an alias is passed through TableAliasBuilder with that
        // alias before it replaces the sort key.
        if (sqlExpression1.HasAlias()) {
          sqlExpression1 = (EvdeFen.Sql.SqlColumn)(new TableAliasBuilder().T(sqlExpression1).c(sqlExpression1.GetAlias(), false).R());
        }
        // A new order spec keeps the original direction and nulls settings with the resolved
        // expression.
        sqlOrderSpec = new EvdeFen.Sql.SqlOrderSpec(sqlExpression1, sqlOrderSpec.GetOrder(), sqlOrderSpec.IsNullsFirst(), sqlOrderSpec.HasNulls());
        parts.OrderBy.Set(j, sqlOrderSpec);
      }
      // Inner sort keys are appended after the outer ones. EnsureMergeable rejects the case where
      // both the outer statement and this inner query have ORDER BY.
      for (int k = 0; k < subQuery.GetOrderBy().Size(); k++) {
        EvdeFen.Sql.SqlOrderSpec sqlOrderSpec1 = subQuery.GetOrderBy().Get(k);
        EvdeFen.Sql.SqlExpression sqlExpression2 = JoinHelper.F(sqlOrderSpec1.GetExpr(), null, rewriter);
        if ((object)sqlExpression2 != (object)sqlOrderSpec1.GetExpr()) {
          sqlOrderSpec1 = new EvdeFen.Sql.SqlOrderSpec(sqlExpression2, sqlOrderSpec1.GetOrder(), sqlOrderSpec1.IsNullsFirst(), sqlOrderSpec1.HasNulls());
        }
        parts.OrderBy.Add(sqlOrderSpec1);
      }
      // Outer group-by entries are resolved the same way as sort keys. Aliased column results go
      // through TableAliasBuilder, and other changed expressions are stored directly.
      for (int l = 0; l < parts.GroupBy.Size(); l++) {
        EvdeFen.Sql.SqlExpression sqlExpression3 = parts.GroupBy.Get(l);
        EvdeFen.Sql.SqlExpression sqlExpression4 = JoinHelper.F(sqlExpression3, null, resolver);
        if ((object)sqlExpression4 == (object)sqlExpression3) {
          continue;
        }
        if ((object)(sqlExpression4 as EvdeFen.Sql.SqlColumn) != null && ((EvdeFen.Sql.SqlColumn)(object)sqlExpression4).HasAlias()) {
          parts.GroupBy.Set(l, (SqlColumn)(new TableAliasBuilder().T(sqlExpression4).c(((EvdeFen.Sql.SqlColumn)(object)sqlExpression4).GetAlias(), false).R()));
        }
        else {
          parts.GroupBy.Set(l, sqlExpression4);
        }
      }
      // Inner group-by entries are appended after passing through the ColumnRewriter.
      EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlExpression> enumerator = subQuery.GetGroupBy().GetEnumerator();
      try {
        while (enumerator.MoveNext()) {
          EvdeFen.Sql.SqlExpression sqlExpression5 = enumerator.Current;
          parts.GroupBy.Add(JoinHelper.F(sqlExpression5, null, rewriter));
        }
      }
      finally {
        if (enumerator != null) {
          ((System.IDisposable)enumerator).Dispose();
        }
      }
      // Inner limit and offset override the outer ones. For example, inner LIMIT 5 with no outer
      // limit gives LimitExpr 5, while outer LIMIT 10 with inner LIMIT 5 never gets here because
      // EnsureMergeable rejects it.
      if (subQuery.GetLimitExpr() != null) {
        parts.LimitExpr = subQuery.GetLimitExpr();
      }
      if (subQuery.GetOffsetExpr() != null) {
        parts.OffsetExpr = subQuery.GetOffsetExpr();
      }
      // Without joins, the inner table is copied with the derived table's alias and no join, so
      // outer references through that alias still bind. With joins, the inner table and its own
      // join chain are returned.
      if (subQuery.GetJoins().Size() <= 0) {
        result = new EvdeFen.Sql.SqlTable(subQuery.GetTable().GetCatalog(), subQuery.GetTable().GetSchema(), subQuery.GetTable().GetName(), alias, (EvdeFen.Sql.SqlJoin)null, subQuery.GetTable().GetNestedJoin(), subQuery.GetTable().GetQuery(), subQuery.GetTable().GetTableValueFunction(), subQuery.GetTable().GetCrossApply(), subQuery.GetTable().GetPivot());
      }
      else {
        result = subQuery.GetTable();
      }
      return result;
    }

    /// <summary>
    /// False for a union inner query or for any subquery column in the inner select list. It is
    /// also false when the inner select list references its own aliases and the outer statement
    /// groups. When the outer statement has joins, the inner query must have neither criteria nor
    /// having. Example: outer with a join and inner WHERE x &gt; 1 gives false; outer without joins
    /// and the same inner gives true if the other checks pass.
    /// </summary>
    private static bool CanMerge(EvdeFen.Sql.SqlQueryStatement outer, EvdeFen.Sql.SqlQueryStatement inner) {
      bool flag1;
      if ((object)(inner as EvdeFen.Sql.SqlSelectUnionStatement) != null) {
        return false;
      }
      EvdeFen.Sql.SqlSelectStatement sqlSelectStatement = (EvdeFen.Sql.SqlSelectStatement)(object)inner;
      bool flag2 = false;
      EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = sqlSelectStatement.GetColumns().GetEnumerator();
      try {
        while (enumerator.MoveNext()) {
          if ((object)(enumerator.Current as EvdeFen.Sql.SqlSubQueryColumn) == null) {
            continue;
          }
          flag2 = true;
          break;
        }
      }
      finally {
        if (enumerator != null) {
          ((System.IDisposable)enumerator).Dispose();
        }
      }
      // Inner aliases referenced inside the inner select list block merging only when the outer
      // statement has GROUP BY.
      bool flag3 = QueryFlattener.HasAliasReference(inner.GetColumns()) && outer.GetGroupBy().Size() > 0;
      if ((outer.GetJoins().Size() <= 0 || sqlSelectStatement.GetCriteria() == null && sqlSelectStatement.GetHavingClause() == null) && !flag2 && !flag3) {
        flag1 = true;
      }
      else {
        flag1 = false;
      }
      return flag1;
    }

    /// <summary>
    /// True as soon as any formula column in the list has an OVER clause; an empty list gives
    /// false.
    /// </summary>
    private static bool HasOverClause(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns) {
      bool flag;
      EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = columns.GetEnumerator();
      try {
        while (enumerator.MoveNext()) {
          EvdeFen.Sql.SqlColumn sqlColumn = enumerator.Current;
          SqlFormulaColumn sqlFormulaColumn = sqlColumn as EvdeFen.Sql.SqlFormulaColumn;
          if (sqlFormulaColumn == null || sqlFormulaColumn.GetOverClause() == null) {
            continue;
          }
          flag = true;
          return flag;
        }
      }
      finally {
        if (enumerator != null) {
          ((System.IDisposable)enumerator).Dispose();
        }
      }
      return false;
    }

    /// <summary>
    /// Throws unless every condition for merging inner into outer holds. Rewrite calls it only
    /// after checking the outer table is not null, which the HasJoin call below relies on.
    /// </summary>
    private static void EnsureMergeable(EvdeFen.Sql.SqlQueryStatement outer, EvdeFen.Sql.SqlQueryStatement inner) {
      bool flag = (inner as EvdeFen.Sql.SqlSelectStatement) != null;
      // Outer criteria count as harmless when absent or when they are an EXISTS condition.
      bool flag1 = (outer.GetCriteria() == null ? true : (object)outer.GetCriteria() is EvdeFen.Sql.SqlConditionExists);
      bool innerHasNoJoins = 0 == inner.GetJoins().Size();
      bool outerHasNoJoin = !outer.GetTable().HasJoin();
      bool flag2 = (innerHasNoJoins ? true : outerHasNoJoin);
      // flag3 and flag4 are true when ColumnCollectionHelper.k is false for that select list and
      // it has no GROUP BY.
      bool flag3 = (ColumnCollectionHelper.k(outer.GetColumns()) || 0 != outer.GetGroupBy().Size() ? false : true);
      bool flag4 = (ColumnCollectionHelper.k(inner.GetColumns()) || 0 != inner.GetGroupBy().Size() ? false : true);
      bool flag5 = !QueryFlattener.HasOverClause(inner.GetColumns());
      // An inner asterisk query passes only if it is not a join query and its select list has
      // exactly one column.
      bool flag6 = (!inner.IsAsteriskQuery() ? true : inner.IsAsteriskQuery() && !inner.IsJoinQuery() && inner.GetColumns().Size() == 1);
      bool flag7 = false;
      bool flag8 = true;
      bool flag9 = (inner.GetLimitExpr() != null || inner.GetOffsetExpr() != null);
      // Both queries having a limit or offset is rejected. An inner limit or offset alone is
      // rejected when the outer statement joins or fails flag3.
      bool flag10 = ((outer.GetOffsetExpr() != null || outer.GetLimitExpr() != null) && (inner.GetOffsetExpr() != null || inner.GetLimitExpr() != null));
      bool flag11 = (flag9 && (outer.IsJoinQuery() || !flag3));
      bool flag12 = inner.IsDistinct();
      // An inner query with no table passes only when the outer statement has no join, passes
      // flag3, and has no criteria or only an EXISTS.
      bool flag13 = (inner.GetTable() != null || (inner.GetTable() != null || !outerHasNoJoin || !flag3 ? false : flag1));
      if ((object)(inner as EvdeFen.Sql.SqlSelectStatement) != null) {
        flag8 = ((EvdeFen.Sql.SqlSelectStatement)(object)inner).GetTables().Size() <= 1;
      }
      // If both sides pass flag3 and flag4, or only the inner does, this check passes. If only the
      // outer passes, it also needs no outer join and harmless criteria. If neither passes, it
      // fails.
      if (flag3 && flag4) {
        flag7 = true;
      }
      else if (flag3) {
        if (outerHasNoJoin && flag1) {
          flag7 = true;
        }
      }
      else if (flag4) {
        flag7 = true;
      }
      // At least one side must have no ORDER BY, so the appended sort keys never mix two
      // orderings.
      bool flag14 = (outer.GetOrderBy() == null || outer.GetOrderBy().Size() == 0 || inner.GetOrderBy() == null || inner.GetOrderBy().Size() == 0);
      bool mergeable = QueryFlattener.CanMerge(outer, inner) && flag && flag2 && flag7 && !flag10 && flag8 && !flag11 && !flag12 && flag6 && flag13 && flag5 && flag14;
      if (!mergeable) {
        // The message includes the outer statement's text.
        throw ExceptionFactory2.a("Normalization No Support Exception", "Normalization is not supported for the SQL statement \'{0}\'.", new object[] { outer.ToString() });
      }
    }

    /// <summary>
    /// First collects every alias in the list, then reports true if any column refers to one of
    /// them through ReferencesAlias.
    /// </summary>
    private static bool HasAliasReference(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns) {
      ItemList<string> aliases = new ItemList<string>();
      EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = columns.GetEnumerator();
      try {
        while (enumerator.MoveNext()) {
          EvdeFen.Sql.SqlColumn sqlColumn = enumerator.Current;
          if (!sqlColumn.HasAlias()) {
            continue;
          }
          aliases.Add(sqlColumn.GetAlias());
        }
      }
      finally {
        if (enumerator != null) {
          ((System.IDisposable)enumerator).Dispose();
        }
      }
      EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> eNumerator = columns.GetEnumerator();
      try {
        while (eNumerator.MoveNext()) {
          EvdeFen.Sql.SqlColumn sqlColumn1 = eNumerator.Current;
          if (!QueryFlattener.ReferencesAlias(aliases, sqlColumn1)) {
            continue;
          }
          return true;
        }
      }
      finally {
        if (eNumerator != null) {
          ((System.IDisposable)eNumerator).Dispose();
        }
      }
      return false;
    }

    /// <summary>
    /// Recurses through formula parameters and the left and right sides of conditions and criteria.
    /// A general column counts only if it has no alias of its own and StringUtil.yr holds for one
    /// collected alias against its GetAlias. Every other expression type gives false.
    /// </summary>
    private static bool ReferencesAlias(ItemList<string> aliases, EvdeFen.Sql.SqlExpression expression) {
      bool flag;
      SqlGeneralColumn sqlGeneralColumn;
      if ((object)(expression as EvdeFen.Sql.SqlFormulaColumn) == null) {
        if ((object)(expression as EvdeFen.Sql.SqlCondition) == null) {
          if ((object)(expression as EvdeFen.Sql.SqlCriteria) == null) {
            if ((object)(expression as EvdeFen.Sql.SqlGeneralColumn) != null) {
              sqlGeneralColumn = (EvdeFen.Sql.SqlGeneralColumn)(object)expression;
              if (sqlGeneralColumn.HasAlias()) {
                flag = false;
                return flag;
              }
              ItemEnumerator<string> iterator = aliases.GetIterator();
              try {
                while (iterator.MoveNext()) {
                  string current = iterator.get_Current();
                  if (!StringUtil.yr(current, sqlGeneralColumn.GetAlias())) {
                    continue;
                  }
                  flag = true;
                  return flag;
                }
              }
              finally {
                if (iterator != null) {
                  ((System.IDisposable)iterator).Dispose();
                }
              }
            }
          }
          else {
            if (QueryFlattener.ReferencesAlias(aliases, ((EvdeFen.Sql.SqlCriteria)(object)expression).GetLeft())) {
              flag = true;
              return flag;
            }
            if (QueryFlattener.ReferencesAlias(aliases, ((EvdeFen.Sql.SqlCriteria)(object)expression).GetRight())) {
              flag = true;
              return flag;
            }
          }
        }
        else {
          if (QueryFlattener.ReferencesAlias(aliases, ((EvdeFen.Sql.SqlCondition)(object)expression).GetLeft())) {
            flag = true;
            return flag;
          }
          if (QueryFlattener.ReferencesAlias(aliases, ((EvdeFen.Sql.SqlCondition)(object)expression).GetRight())) {
            flag = true;
            return flag;
          }
        }
      }
      else {
        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> parameters = ((EvdeFen.Sql.SqlFormulaColumn)(object)expression).GetParameters();
        EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlExpression> enumerator = parameters.GetEnumerator();
        try {
          while (enumerator.MoveNext()) {
            EvdeFen.Sql.SqlExpression sqlExpression = enumerator.Current;
            if (!QueryFlattener.ReferencesAlias(aliases, sqlExpression)) {
              continue;
            }
            flag = true;
            return flag;
          }
        }
        finally {
          if (enumerator != null) {
            ((System.IDisposable)enumerator).Dispose();
          }
        }
      }
      return false;
    }
  }
  /// <summary>
  /// Replaces wildcard columns in asterisk selects with explicit columns, after nested queries have
  /// been rewritten through SubQueryVisitor.
  /// </summary>
  internal sealed class WildcardExpander : StatementVisitor {

    /// <summary>
    /// When false, as with the two-argument constructor, wildcards on source tables are kept rather
    /// than expanded from metadata.
    /// </summary>
    private readonly bool expandSourceTables;

    public WildcardExpander(StatementVisitor parent, System.Collections.Generic.IList<System.Exception> errors) : this(parent, errors, false) {
    }

    public WildcardExpander(StatementVisitor parent, System.Collections.Generic.IList<System.Exception> errors, bool expandSourceTables) : base(parent, errors) {
      this.expandSourceTables = expandSourceTables;
    }

    /// <summary>
    /// Adds to target the columns that replace one table-qualified wildcard. For example, t.* over
    /// (SELECT a AS x, b AS y) t adds t.x and t.y in select-list order. Source tables use metadata
    /// only when expansion is enabled and metadata is given; otherwise the wildcard itself is
    /// added.
    /// </summary>
    private void ExpandWildcard(EvdeFen.Sql.SqlWildcardColumn wildcard, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> target, EvdeFen.Sql.IDataMetadata metadata, EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlTable> tables) {
      // A wildcard with no table adds nothing to target.
      if (wildcard.GetTable() == null) {
        return;
      }
      if (wildcard.GetTable().IsNestedQueryTable() && !wildcard.GetTable().GetQuery().IsAsteriskQuery()) {
        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = wildcard.GetTable().GetQuery().GetColumns();
        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> sqlCollections = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
        // The comparer reports 0 for an alias seen earlier, and any element collected here is
        // treated as a duplicate. Two inner columns aliased x therefore throw an ambiguity error
        // naming x.
        EvdeFen.Sql.SqlUtilities.FetchElement<EvdeFen.Sql.SqlColumn>(columns, sqlCollections, new WildcardExpander.DistinctAliasComparer<EvdeFen.Sql.SqlColumn>());
        if (sqlCollections.Size() > 0) {
          throw ExceptionFactory2.a("Column Ambiguous Exception", "Column \'{0}\' is ambiguous.", new object[] { sqlCollections.Get(0).GetAlias() });
        }
        for (int i = 0; i < columns.Size(); i++) {
          EvdeFen.Sql.SqlColumn sqlColumn = columns.Get(i);
          target.Add(new EvdeFen.Sql.SqlGeneralColumn(wildcard.GetTable(), sqlColumn.GetAlias()));
        }
      }
      else if (!wildcard.GetTable().IsSourceTable() || metadata == null || !this.expandSourceTables) {
        target.Add(wildcard);
      }
      else {
        EvdeFen.Sql.SqlTable table = wildcard.GetTable();
        // The wildcard's table is swapped for the matching entry in tables, by alias, to get
        // catalog, schema and name. When tables is null or has no match, the wildcard's own table
        // is used.
        for (int j = 0; tables != null && j < tables.Size(); j++) {
          EvdeFen.Sql.SqlTable sqlTable = tables.Get(j);
          if (!StringUtil.yr(table.GetAlias(), sqlTable.GetAlias())) {
            continue;
          }
          table = sqlTable;
          break;
        }
        EvdeFen.Sql.ColumnInfo[] columnInfoArray = metadata.GetColumnMetadata(table.GetCatalog(), table.GetSchema(), table.GetName());
        for (int k = 0; k < columnInfoArray.Length; k++) {
          // Columns for which StringUtil.yc on the IsPseudoColumn extra info is true are not
          // expanded.
          if (StringUtil.yc(columnInfoArray[k].GetExtraInfo("IsPseudoColumn"), false)) {
            continue;
          }
          target.Add(new EvdeFen.Sql.SqlGeneralColumn(wildcard.GetTable(), columnInfoArray[k].GetColumnName()));
        }
      }
    }

    /// <summary>
    /// Unions recurse into both sides. Other statements are treated as selects, and only asterisk
    /// queries without a pivot are expanded. A new column list is built so non-wildcard columns
    /// keep their positions between expanded ones.
    /// </summary>
    public override void Rewrite(EvdeFen.Sql.SqlStatement statement, EvdeFen.Sql.IDataMetadata metadata) {
      if ((object)(statement as EvdeFen.Sql.SqlSelectUnionStatement) != null) {
        EvdeFen.Sql.SqlSelectUnionStatement sqlSelectUnionStatement = (EvdeFen.Sql.SqlSelectUnionStatement)(object)statement;
        this.Rewrite(sqlSelectUnionStatement.GetLeft(), metadata);
        this.Rewrite(sqlSelectUnionStatement.GetRight(), metadata);
        return;
      }
      SubQueryVisitor visitor = new SubQueryVisitor(this, this.buv, metadata);
      statement.Accept(visitor);
      EvdeFen.Sql.SqlSelectStatement sqlSelectStatement = (EvdeFen.Sql.SqlSelectStatement)(object)statement;
      if ((statement.GetTable() == null || statement.GetTable().GetPivot() == null) && sqlSelectStatement.IsAsteriskQuery()) {
        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlTable> sqlCollections = null;
        // The table list is fetched up front only when source tables are expanded. Otherwise it is
        // fetched lazily, the first time an unqualified wildcard appears.
        if (this.expandSourceTables) {
          sqlCollections = EvdeFen.Sql.SqlUtilities.GetTables(statement, WildcardExpander.TableMatch);
        }
        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = statement.GetColumns();
        int size = columns.Size();
        EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> sqlCollections1 = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
        for (int i = 0; i < size; i++) {
          EvdeFen.Sql.SqlColumn sqlColumn = columns.Get(i);
          if ((object)(sqlColumn as EvdeFen.Sql.SqlWildcardColumn) == null) {
            sqlCollections1.Add(sqlColumn);
          }
          else if (sqlColumn.GetTable() != null) {
            this.ExpandWildcard((EvdeFen.Sql.SqlWildcardColumn)(object)sqlColumn, sqlCollections1, metadata, sqlCollections);
          }
          else {
            if (null == sqlCollections) {
              sqlCollections = EvdeFen.Sql.SqlUtilities.GetTables(statement, WildcardExpander.TableMatch);
            }
            // If no tables are found, the unqualified wildcard is kept. The loop below then adds
            // nothing.
            if (sqlCollections.Size() == 0) {
              sqlCollections1.Add(sqlColumn);
            }
            for (int j = 0; j < sqlCollections.Size(); j++) {
              // An unqualified wildcard expands into one table-qualified wildcard per table, in
              // table order. Passing null tables makes each use its own table for metadata.
              this.ExpandWildcard(new EvdeFen.Sql.SqlWildcardColumn(sqlCollections.Get(j)), sqlCollections1, metadata, null);
            }
          }
        }
        sqlSelectStatement.SetColumns(sqlCollections1);
      }
    }

    /// <summary>
    /// One matcher instance is shared by every expander.
    /// </summary>
    private static EvdeFen.Sql.ITableMatch TableMatch = new TableMatcher(false);

    /// <summary>
    /// Stateful comparer: CompareTo returns 0 only for a column whose alias was already seen. It
    /// returns -1 for a null column, a null alias, or a first occurrence, which it records. For
    /// aliases x, y, x the results are -1, -1, 0. The seen set is never reset, so each use needs a
    /// new instance.
    /// </summary>
    internal sealed class DistinctAliasComparer<T> : EvdeFen.Sql.ISqlElementComparable<T> where T : EvdeFen.Sql.SqlColumn {

      private CacheDictionary<string, string> seenAliases;

      public DistinctAliasComparer() {
        this.seenAliases = new CacheDictionary<string, string>();
      }

      public int CompareTo(T column) {
        if (null == (object)column) {
          return -1;
        }
        if (null == column.GetAlias()) {
          return -1;
        }
        if (this.seenAliases.ContainsKey((object)column.GetAlias())) {
          return 0;
        }
        this.seenAliases.c(column.GetAlias(), column.GetAlias());
        return -1;
      }

    }

  }
  /// <summary>
  /// Passes every nested query reached through tables, columns and conditions to the rewriter with
  /// the same metadata. Exceptions from table, column, EXISTS and IN-select rewrites go into
  /// errors.
  /// </summary>
  internal sealed class SubQueryVisitor : EvdeFen.Sql.ISqlQueryVisitor {
    private readonly StatementRewriter rewriter;
    private readonly System.Collections.Generic.IList<System.Exception> errors;
    private readonly EvdeFen.Sql.IDataMetadata metadata;
    public SubQueryVisitor(StatementRewriter rewriter, System.Collections.Generic.IList<System.Exception> errors, EvdeFen.Sql.IDataMetadata metadata) {
      this.rewriter = rewriter;
      this.errors = errors;
      this.metadata = metadata;
    }
    /// <summary>
    /// Rewrites a derived table's query and visits a nested join, recording failures. It then walks
    /// the join chain, visiting each joined table in turn.
    /// </summary>
    public void Visit(EvdeFen.Sql.SqlTable table) {
      if (table.IsNestedQueryTable()) {
        try {
          this.rewriter.Rewrite(table.GetQuery(), this.metadata);
        }
        catch (Exception exception) {
          Exception exception1 = exception;
          this.errors.Add(exception1);
        }
      }
      if (table.IsNestedJoinTable()) {
        try {
          this.Visit(table.GetNestedJoin());
        }
        catch (Exception exception2) {
          Exception exception3 = exception2;
          this.errors.Add(exception3);
        }
      }
      while (table.HasJoin()) {
        EvdeFen.Sql.SqlJoin join = table.GetJoin();
        this.Visit(join.GetTable());
        table = join.GetTable();
      }
    }
    /// <summary>
    /// Whole statements need no handling here; only their parts carry nested queries.
    /// </summary>
    public void Visit(EvdeFen.Sql.SqlStatement statement) {
    }
    /// <summary>
    /// A subquery column's expression is cast to SqlSubQueryExpression to reach its query.
    /// </summary>
    public void Visit(EvdeFen.Sql.SqlColumn column) {
      if ((object)(column as EvdeFen.Sql.SqlSubQueryColumn) != null) {
        try {
          this.rewriter.Rewrite(((EvdeFen.Sql.SqlSubQueryExpression)(object)column.GetExpr()).GetQuery(), this.metadata);
        }
        catch (Exception exception) {
          this.errors.Add(exception);
        }
      }
    }
    public void Visit(EvdeFen.Sql.SqlConditionNode condition) {
      if ((object)(condition as EvdeFen.Sql.SqlConditionExists) != null) {
        try {
          this.rewriter.Rewrite(((EvdeFen.Sql.SqlConditionExists)(object)condition).GetSubQuery(), this.metadata);
        }
        catch (Exception exception) {
          Exception exception1 = exception;
          this.errors.Add(exception1);
        }
      }
      else if ((object)(condition as EvdeFen.Sql.SqlConditionInSelect) != null) {
        try {
          this.rewriter.Rewrite(((EvdeFen.Sql.SqlConditionInSelect)(object)condition).GetRightQuery(), this.metadata);
        }
        catch (Exception exception2) {
          Exception exception3 = exception2;
          this.errors.Add(exception3);
        }
      }
      else if ((object)(condition as EvdeFen.Sql.SqlCriteria) != null) {
        EvdeFen.Sql.SqlCriteria sqlCriterium = (EvdeFen.Sql.SqlCriteria)(object)condition;
        if ((object)(sqlCriterium.GetLeft() as EvdeFen.Sql.SqlSubQueryExpression) != null) {
          try {
            this.rewriter.Rewrite(((EvdeFen.Sql.SqlSubQueryExpression)(object)sqlCriterium.GetLeft()).GetQuery(), this.metadata);
          }
          catch (Exception) {
          }
        }
        if ((object)(sqlCriterium.GetRight() as EvdeFen.Sql.SqlSubQueryExpression) != null) {
          try {
            this.rewriter.Rewrite(((EvdeFen.Sql.SqlSubQueryExpression)(object)sqlCriterium.GetRight()).GetQuery(), this.metadata);
          }
          catch (Exception) {
          }
        }
      }
    }
  }
  /// <summary>
  /// Wraps a table built from a derived query and its alias, and maps outer column references onto
  /// that query's select list by output alias.
  /// </summary>
  internal sealed class TableColumnResolver : ExpressionRewriter {
    private readonly EvdeFen.Sql.SqlTable table;
    public TableColumnResolver(EvdeFen.Sql.SqlTable table) {
      this.table = table;
    }
    /// <summary>
    /// True for a general column that is unqualified or qualified with this table's alias, and
    /// whose column name matches an alias in the derived select list under StringUtil.yr.
    /// </summary>
    public bool MatchesQueryColumn(EvdeFen.Sql.SqlExpression expression, EvdeFen.Sql.SqlExpression parent) {
      if ((object)(expression as EvdeFen.Sql.SqlGeneralColumn) == null) {
        return false;
      }
      EvdeFen.Sql.SqlGeneralColumn sqlGeneralColumn = (EvdeFen.Sql.SqlGeneralColumn)(object)expression;
      if (sqlGeneralColumn.GetTable() != null && !StringUtil.yr(sqlGeneralColumn.GetTable().GetAlias(), this.table.GetAlias())) {
        return false;
      }
      EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = this.table.GetQuery().GetColumns().GetEnumerator();
      try {
        while (enumerator.MoveNext()) {
          EvdeFen.Sql.SqlColumn sqlColumn = enumerator.Current;
          if (!StringUtil.yr(sqlGeneralColumn.GetColumnName(), sqlColumn.GetAlias())) {
            continue;
          }
          return true;
        }
      }
      finally {
        if (enumerator != null) {
          ((System.IDisposable)enumerator).Dispose();
        }
      }
      return false;
    }
    /// <summary>
    /// Unlike MatchesQueryColumn, this does not compare the column's table alias. It takes the
    /// first select-list column whose alias matches the column name, and returns the input
    /// unchanged if none matches or it is not a general column.
    /// </summary>
    public EvdeFen.Sql.SqlExpression ResolveColumn(EvdeFen.Sql.SqlExpression expression, EvdeFen.Sql.SqlExpression parent) {
      if ((object)(expression as EvdeFen.Sql.SqlGeneralColumn) == null) {
        return expression;
      }
      EvdeFen.Sql.SqlGeneralColumn sqlGeneralColumn = (EvdeFen.Sql.SqlGeneralColumn)(object)expression;
      EvdeFen.Sql.SqlColumn sqlColumn = null;
      EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = this.table.GetQuery().GetColumns().GetEnumerator();
      try {
        while (enumerator.MoveNext()) {
          EvdeFen.Sql.SqlColumn current = enumerator.Current;
          if (!StringUtil.yr(sqlGeneralColumn.GetColumnName(), current.GetAlias())) {
            continue;
          }
          sqlColumn = current;
          break;
        }
      }
      finally {
        if (enumerator != null) {
          ((System.IDisposable)enumerator).Dispose();
        }
      }
      if (null == sqlColumn) {
        return expression;
      }
      // The found inner column goes through a ColumnRewriter over the derived table before it is
      // given a table and alias.
      EvdeFen.Sql.SqlColumn sqlColumn1 = (EvdeFen.Sql.SqlColumn)JoinHelper.F(sqlColumn, null, new ColumnRewriter(this.table));
      EvdeFen.Sql.SqlGeneralColumn sqlGeneralColumn1 = (EvdeFen.Sql.SqlGeneralColumn)(object)expression;
      // If the derived query has joins, the inner column's table is used. Otherwise the table of
      // the outer reference is kept. For outer t.x over (SELECT a AS x FROM s) t, the result is
      // built from a with t.x's table.
      SqlTable table = (this.table.GetQuery().GetJoins().Size() <= 0 ? sqlGeneralColumn1.GetTable() : sqlColumn.GetTable());
      // The outer column's alias is kept only for a top-level expression, when parent is null.
      // Nested occurrences get no alias.
      string alias = (parent == null ? sqlGeneralColumn.GetAlias() : null);
      return (new TableAliasBuilder()).T(sqlColumn1).L(table).P(alias).R();
    }
  }
}
