using System;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Walks a statement and lets a subclass replace its parts: each table, column, expression,
    /// condition and column definition passes through the matching Visit, and what Visit returns
    /// takes its place. Nested statements (sub-queries, union parts, INSERT ... SELECT, the query
    /// of a CACHE) go through Modify again. _clause tells which clause is being walked. Modify
    /// returns true when a Visit replaced something.
    /// </summary>
    public abstract class SqlModifier
    {
        /// <summary>
        /// Subclasses read _clause inside their Visit methods to tell where the item being visited
        /// sits.
        /// </summary>
        protected CLAUSE_TYPE _clause = CLAUSE_TYPE.NONE;
        private bool modified;
        protected SqlStatement _statement;

        /// <summary>
        /// The cast throws when the matching Visit returns an object that is not an F.
        /// </summary>
        protected F _visit<F>(F item)
        {
            return (F)VisitObject(item);
        }

        public bool Modify(SqlParser parser)
        {
            // A parser with no statement yields false without walking anything.
            return parser.GetStatement() != null && Modify(parser.GetStatement());
        }

        protected virtual bool Modify(SqlStatement statement)
        {
            // The flag is reset so the return value reports only this statement. The finally then
            // ORs the outer flag back in, so a change inside a nested query also marks its parent.
            // For example, outer false and nested true leaves both true.
            bool outer = modified;
            modified = false;
            // _statement and _clause are restored in the finally, so after a nested Modify the
            // walk goes on with the parent's values, even after an exception.
            SqlStatement outerStatement = _statement;
            _statement = statement;
            CLAUSE_TYPE saved = _clause;
            try
            {
                Walk(statement);
                return modified;
            }
            finally
            {
                _clause = saved;
                _statement = outerStatement;
                modified |= outer;
            }
        }

        private void Walk(SqlStatement statement)
        {
            // A union returns right after its own walk, so it is never walked by the branches
            // below. Its sides go through Modify as nested queries, then the union's ORDER BY is
            // walked.
            SqlSelectUnionStatement union = statement as SqlSelectUnionStatement;
            if (union != null)
            {
                _clause = CLAUSE_TYPE.NESTED_QUERY;
                Modify(union.GetLeft());
                if (union.GetRight() != null)
                {
                    Modify(union.GetRight());
                }
                _clause = CLAUSE_TYPE.ORDERBY;
                union.SetOrderBy(VisitOrder(union.GetOrderBy()));
                return;
            }
            SqlQueryStatement query = statement as SqlQueryStatement;
            if (query != null)
            {
                // CTE queries are walked first, then the clauses in the order SELECT, FROM, WHERE,
                // GROUP BY, HAVING, ORDER BY. _clause is set before each clause.
                _clause = CLAUSE_TYPE.NESTED_QUERY;
                foreach (SqlTable cte in query.GetWithClause())
                {
                    Modify(cte.GetQuery());
                }
                _clause = CLAUSE_TYPE.COLUMNS;
                query.SetColumns(Visit(query.GetColumns()));
                _clause = CLAUSE_TYPE.TABLE;
                query.SetTables(Visit(query.GetTables()));
                _clause = CLAUSE_TYPE.CRITERIA;
                // Replace may return null when a Visit drops the whole condition, which removes
                // the WHERE.
                query.SetCriteria(Replace(query.GetCriteria()));
                _clause = CLAUSE_TYPE.GROUPBY;
                query.SetGroupByClause(Visit(query.GetGroupBy()));
                _clause = CLAUSE_TYPE.HAVING;
                query.SetHavingClause(Replace(query.GetHavingClause()));
                _clause = CLAUSE_TYPE.ORDERBY;
                query.SetOrderBy(VisitOrder(query.GetOrderBy()));
                return;
            }
            // For other statements the target table is visited first. modified is set here because
            // Visit is called directly, not through Replace.
            if (statement.GetTable() != null)
            {
                _clause = CLAUSE_TYPE.TABLE;
                SqlTable table = Visit(statement.GetTable());
                if (!ReferenceEquals(table, statement.GetTable()))
                {
                    modified = true;
                    statement.SetTable(table);
                }
            }
            SqlXsertStatement xsert = statement as SqlXsertStatement;
            if (xsert != null)
            {
                _clause = CLAUSE_TYPE.COLUMNS;
                xsert.SetColumns(Visit(xsert.GetColumns()));
                _clause = CLAUSE_TYPE.VALUES;
                // VALUES rows are edited in place inside their arrays.
                foreach (SqlExpression[] row in xsert.GetValues())
                {
                    for (int i = 0; i < row.Length; i++)
                    {
                        row[i] = Replace(row[i]);
                    }
                }
                if (xsert.GetSelect() != null)
                {
                    _clause = CLAUSE_TYPE.NESTED_QUERY;
                    Modify(xsert.GetSelect());
                }
                return;
            }
            SqlUpdateStatement update = statement as SqlUpdateStatement;
            if (update != null)
            {
                _clause = CLAUSE_TYPE.COLUMNS;
                update.SetColumns(Visit(update.GetColumns()));
                _clause = CLAUSE_TYPE.CRITERIA;
                update.SetCriteria(Replace(update.GetCriteria()));
                if (update.GetSelect() != null)
                {
                    _clause = CLAUSE_TYPE.NESTED_QUERY;
                    Modify(update.GetSelect());
                }
                return;
            }
            SqlDeleteStatement delete = statement as SqlDeleteStatement;
            // A DELETE without a select falls through to the criteria walk at the end of this
            // method.
            if (delete != null && delete.GetSelect() != null)
            {
                _clause = CLAUSE_TYPE.NESTED_QUERY;
                Modify(delete.GetSelect());
                return;
            }
            SqlCreateTableStatement create = statement as SqlCreateTableStatement;
            if (create != null)
            {
                _clause = CLAUSE_TYPE.COLUMNS;
                SqlCollection<SqlColumnDefinition> definitions = create.GetColumnDefinitions();
                for (int i = 0; i < definitions.Size(); i++)
                {
                    definitions.Set(i, Replace(definitions.Get(i)));
                }
                return;
            }
            SqlCacheStatement cache = statement as SqlCacheStatement;
            if (cache != null && cache.GetCacheStatement() != null)
            {
                _clause = CLAUSE_TYPE.NESTED_QUERY;
                Modify(cache.GetCacheStatement());
                return;
            }
            SqlMergeStatement merge = statement as SqlMergeStatement;
            if (merge != null)
            {
                // The target table was already visited above. Here only the source and the ON
                // condition are walked.
                _clause = CLAUSE_TYPE.TABLE;
                if (merge.GetSourceTable() != null)
                {
                    merge.SetSourceTable(Visit(merge.GetSourceTable()));
                }
                _clause = CLAUSE_TYPE.CRITERIA;
                merge.SetCriteria(Replace(merge.GetCriteria()));
                return;
            }
            if (statement.GetCriteria() != null)
            {
                _clause = CLAUSE_TYPE.CRITERIA;
                statement.SetCriteria(Replace(statement.GetCriteria()));
            }
        }

        private SqlCollection<SqlOrderSpec> VisitOrder(SqlCollection<SqlOrderSpec> orderBy)
        {
            // An ORDER BY item is rebuilt only when its expression changed. The rebuild keeps its
            // direction and NULLS placement. Replace sets modified.
            for (int i = 0; i < orderBy.Size(); i++)
            {
                SqlOrderSpec spec = orderBy.Get(i);
                SqlExpression expr = Replace(spec.GetExpr());
                if (!ReferenceEquals(expr, spec.GetExpr()))
                {
                    orderBy.Set(i, new SqlOrderSpec(expr, spec.GetOrder(), spec.HasNulls(), spec.IsNullsFirst()));
                }
            }
            return orderBy;
        }

        /// <summary>
        /// Passes each item through its Visit and puts back what comes out.
        /// </summary>
        protected virtual SqlCollection<F> Visit<F>(SqlCollection<F> list)
        {
            // A null list passes through untouched.
            if (list == null)
            {
                return null;
            }
            for (int i = 0; i < list.Size(); i++)
            {
                object item = list.Get(i);
                object result = VisitObject(item);
                // modified is set here because VisitObject does not go through Replace.
                if (!ReferenceEquals(item, result))
                {
                    modified = true;
                    list.Set(i, (F)result);
                }
            }
            return list;
        }

        private object VisitObject(object item)
        {
            // Order specs are checked before plain expressions. An item of any other kind is
            // returned as is.
            if (item is SqlTable)
            {
                return Visit((SqlTable)item);
            }
            if (item is SqlColumnDefinition)
            {
                return Visit((SqlColumnDefinition)item);
            }
            if (item is SqlOrderSpec)
            {
                SqlOrderSpec spec = (SqlOrderSpec)item;
                SqlExpression expr = Replace(spec.GetExpr());
                return ReferenceEquals(expr, spec.GetExpr()) ? spec : new SqlOrderSpec(expr, spec.GetOrder(), spec.HasNulls(), spec.IsNullsFirst());
            }
            if (item is SqlExpression)
            {
                return Visit((SqlExpression)item);
            }
            return item;
        }

        /// <summary>
        /// Null in gives null out and is not counted as a change. Any other result not identical to
        /// the input sets modified.
        /// </summary>
        private T Replace<T>(T node) where T : class
        {
            if (node == null)
            {
                return null;
            }
            object result = VisitObject(node);
            if (!ReferenceEquals(result, node))
            {
                modified = true;
            }
            return (T)result;
        }

        /// <summary>
        /// Sends each kind of expression to its own Visit: columns, conditions, and walks the
        /// parts of operations, lists and sub-queries.
        /// </summary>
        protected virtual SqlExpression Visit(SqlExpression expr)
        {
            if (expr is SqlColumn)
            {
                return Visit((SqlColumn)expr);
            }
            if (expr is SqlConditionNode)
            {
                return Visit((SqlConditionNode)expr);
            }
            SqlOperationExpression operation = expr as SqlOperationExpression;
            if (operation != null)
            {
                SqlExpression left = Replace(operation.GetLeft());
                SqlExpression right = Replace(operation.GetRight());
                // A new operation is built only when a side changed. Otherwise the same object is
                // returned, so the parent sees no replacement.
                return ReferenceEquals(left, operation.GetLeft()) && ReferenceEquals(right, operation.GetRight()) ? operation : new SqlOperationExpression(operation.GetOperator(), left, right);
            }
            SqlExpressionList list = expr as SqlExpressionList;
            if (list != null)
            {
                SqlExpression[] items = list.GetExprList();
                for (int i = 0; i < items.Length; i++)
                {
                    // The list's items are replaced in place, and the same list is returned.
                    items[i] = Replace(items[i]);
                }
                return list;
            }
            SqlSubQueryExpression subQuery = expr as SqlSubQueryExpression;
            if (subQuery != null)
            {
                // The sub-query is changed in place, so the expression object itself is kept.
                ModifyNested(subQuery.GetQuery());
            }
            return expr;
        }

        private void ModifyNested(SqlStatement statement)
        {
            CLAUSE_TYPE saved = _clause;
            // The nested query is walked under NESTED_QUERY, and the caller's clause is put back
            // afterwards.
            _clause = CLAUSE_TYPE.NESTED_QUERY;
            Modify(statement);
            _clause = saved;
        }

        /// <summary>
        /// Walks the arguments of a function, the expression of an operation or constant column,
        /// the query of a sub-query column and the value assigned to a column.
        /// </summary>
        protected virtual SqlColumn Visit(SqlColumn column)
        {
            SqlFormulaColumn formula = column as SqlFormulaColumn;
            if (formula != null)
            {
                // The arguments are edited in place inside the same collection.
                Visit(formula.GetParameters());
            }
            else if (column is SqlSubQueryColumn)
            {
                // The cast assumes a sub-query column always holds a SqlSubQueryExpression.
                // Anything else throws InvalidCastException.
                ModifyNested(((SqlSubQueryExpression)column.GetExpr()).GetQuery());
            }
            else if (column is SqlOperationColumn)
            {
                Visit(column.GetExpr());
            }
            else if (column is SqlCaseExpression)
            {
                SqlCaseExpression caseExpr = (SqlCaseExpression)column;
                Visit(caseExpr.GetWhenExpressions());
                Visit(caseExpr.GetThenExpressions());
            }
            if (column.GetValueExpr() != null)
            {
                CLAUSE_TYPE saved = _clause;
                // An assigned value, as in SET col = expr, is visited under VALUES, and the
                // current clause is restored afterwards.
                _clause = CLAUSE_TYPE.VALUES;
                column.SetValueExpr(Replace(column.GetValueExpr()));
                _clause = saved;
            }
            return column;
        }

        /// <summary>
        /// Walks both sides of AND/OR, the inside of NOT, both sides of a comparison and the
        /// queries of IN (query) and EXISTS; a node whose parts changed is rebuilt.
        /// </summary>
        protected virtual SqlConditionNode Visit(SqlConditionNode node)
        {
            SqlCondition condition = node as SqlCondition;
            if (condition != null)
            {
                SqlConditionNode left = Replace(condition.GetLeft());
                SqlConditionNode right = Replace(condition.GetRight());
                // If one side of AND/OR is dropped, the other stands alone. For example, a AND b
                // with b dropped becomes a. With both dropped the result is null.
                if (left == null || right == null)
                {
                    return left ?? right;
                }
                return ReferenceEquals(left, condition.GetLeft()) && ReferenceEquals(right, condition.GetRight()) ? condition : new SqlCondition(left, condition.GetLogicOp(), right);
            }
            SqlConditionNot not = node as SqlConditionNot;
            if (not != null)
            {
                SqlConditionNode inner = Replace(not.GetCondition());
                // NOT around a dropped condition is dropped too.
                return inner == null ? null : ReferenceEquals(inner, not.GetCondition()) ? not : new SqlConditionNot(inner);
            }
            SqlConditionInSelect inSelect = node as SqlConditionInSelect;
            if (inSelect != null)
            {
                SqlExpression left = Replace(inSelect.GetLeft());
                // The right query is changed in place. A rebuilt node shares it with the old one.
                ModifyNested(inSelect.GetRightQuery());
                return ReferenceEquals(left, inSelect.GetLeft()) ? inSelect : new SqlConditionInSelect(left, inSelect.GetRightQuery(), inSelect.IsAll(), inSelect.GetOperator());
            }
            SqlCriteria criteria = node as SqlCriteria;
            if (criteria != null)
            {
                SqlExpression left = Replace(criteria.GetLeft());
                SqlExpression right = Replace(criteria.GetRight());
                return ReferenceEquals(left, criteria.GetLeft()) && ReferenceEquals(right, criteria.GetRight()) ? criteria : new SqlCriteria(left, criteria.GetOperator(), criteria.GetCustomOp(), right, criteria.GetEscape());
            }
            SqlConditionExists exists = node as SqlConditionExists;
            if (exists != null)
            {
                ModifyNested(exists.GetSubQuery());
            }
            return node;
        }

        /// <summary>
        /// Walks a nested query, a nested join, the arguments of a table function and the joined
        /// table and ON condition that follow.
        /// </summary>
        protected virtual SqlTable Visit(SqlTable table)
        {
            // The table's query, nested join and function arguments are changed in place, so the
            // table object is kept.
            if (table.GetQuery() != null)
            {
                ModifyNested(table.GetQuery());
            }
            if (table.GetNestedJoin() != null)
            {
                Visit(table.GetNestedJoin());
            }
            if (table.GetTableValueFunction() != null)
            {
                Visit(table.GetTableValueFunction().GetParameters());
            }
            SqlJoin join = table.GetJoin();
            if (join != null)
            {
                // The joined table goes through Visit, which walks its own join in turn. This
                // covers a chain of joins to its end.
                SqlTable joined = Visit(join.GetTable());
                SqlConditionNode condition = Replace(join.GetCondition());
                if (!ReferenceEquals(joined, join.GetTable()) || !ReferenceEquals(condition, join.GetCondition()))
                {
                    // SqlJoin is immutable, so a changed table or ON condition means a new join
                    // with the same type and flags.
                    modified = true;
                    table.SetJoin(new SqlJoin(join.GetJoinType(), joined, condition, join.IsEach(), join.HasOuter()));
                }
            }
            return table;
        }

        /// <summary>
        /// By default a column definition is left as it is. Override this to replace definitions in
        /// CREATE TABLE.
        /// </summary>
        protected virtual SqlColumnDefinition Visit(SqlColumnDefinition definition)
        {
            return definition;
        }
    }
}
