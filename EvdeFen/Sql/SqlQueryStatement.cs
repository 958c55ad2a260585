using System;

namespace EvdeFen.Sql
{
    /// <summary>
    /// Base of the statements that return rows (SELECT and the set operations over them): the
    /// select list, FROM items, WHERE, GROUP BY, HAVING, ORDER BY and LIMIT/OFFSET.
    /// </summary>
    public abstract class SqlQueryStatement : SqlStatement
    {
        protected SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
        protected SqlCollection<SqlTable> tables = new SqlCollection<SqlTable>();
        protected SqlConditionNode criteria;
        protected SqlCollection<SqlExpression> groupBy = new SqlCollection<SqlExpression>();
        protected SqlConditionNode havingClause;
        protected SqlCollection<SqlOrderSpec> orderBy = new SqlCollection<SqlOrderSpec>();
        /// <summary>
        /// LIMIT and OFFSET are kept as expressions because they may not be evaluatable when
        /// parsed. GetLimit and GetOffset report -1 until they can be evaluated.
        /// </summary>
        protected SqlExpression limitExpr;
        protected SqlExpression offsetExpr;
        protected bool distinct;
        protected bool eachGroupBy;
        protected bool fromLast;
        protected bool useTop;
        protected SqlCollection<SqlTable> withClause = new SqlCollection<SqlTable>();
        protected SqlExpression option;

        protected SqlQueryStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public override StatementType GetStatementType()
        {
            return StatementType.SELECT;
        }

        public override SqlCollection<SqlColumn> GetColumns()
        {
            return columns;
        }

        public virtual void SetColumns(SqlCollection<SqlColumn> columns)
        {
            this.columns = columns;
        }

        public SqlCollection<SqlTable> GetTables()
        {
            return tables;
        }

        /// <summary>
        /// This calls base.SetTable and not the override, because the override would cut the FROM
        /// list down to one item. The single table always follows the first FROM item, and is null
        /// when the list is empty or null.
        /// </summary>
        public void SetTables(SqlCollection<SqlTable> tables)
        {
            this.tables = tables ?? new SqlCollection<SqlTable>();
            base.SetTable(this.tables.Size() > 0 ? this.tables.Get(0) : null);
        }

        /// <summary>
        /// Replaces the whole FROM list with this one table. Null leaves the list empty, not null.
        /// </summary>
        public override void SetTable(SqlTable table)
        {
            tables = new SqlCollection<SqlTable>();
            if (table != null)
            {
                tables.Add(table);
            }
            base.SetTable(table);
        }

        public override SqlConditionNode GetCriteria()
        {
            return criteria;
        }

        public override void SetCriteria(SqlConditionNode criteria)
        {
            this.criteria = criteria;
        }

        public SqlCollection<SqlExpression> GetGroupBy()
        {
            return groupBy;
        }

        /// <summary>
        /// Null becomes an empty collection, so callers can enumerate GROUP BY without a null
        /// check.
        /// </summary>
        public void SetGroupByClause(SqlCollection<SqlExpression> groupBy)
        {
            this.groupBy = groupBy ?? new SqlCollection<SqlExpression>();
        }

        public void SetGroupByClause(SqlCollection<SqlExpression> groupBy, bool eachGroupBy)
        {
            SetGroupByClause(groupBy);
            this.eachGroupBy = eachGroupBy;
        }

        public bool GetEachGroupBy()
        {
            return eachGroupBy;
        }

        public SqlConditionNode GetHavingClause()
        {
            return havingClause;
        }

        public void SetHavingClause(SqlConditionNode having)
        {
            havingClause = having;
        }

        public SqlCollection<SqlOrderSpec> GetOrderBy()
        {
            return orderBy;
        }

        public void SetOrderBy(SqlCollection<SqlOrderSpec> orderBy)
        {
            this.orderBy = orderBy ?? new SqlCollection<SqlOrderSpec>();
        }

        public SqlExpression GetLimitExpr()
        {
            return limitExpr;
        }

        public void SetLimitExpr(SqlExpression limit)
        {
            limitExpr = limit;
        }

        public SqlExpression GetOffsetExpr()
        {
            return offsetExpr;
        }

        public void SetOffsetExpr(SqlExpression offset)
        {
            offsetExpr = offset;
        }

        /// <summary>
        /// The LIMIT (or TOP) value, -1 when there is none or it is not yet bound.
        /// </summary>
        public int GetLimit()
        {
            // LIMIT 10 gives 10. A limit that is not evaluatable gives -1, as does no limit. A
            // value that really evaluates to -1 cannot be told apart from either case.
            return limitExpr != null && limitExpr.IsEvaluatable() ? limitExpr.Evaluate().GetValueAsInt() : -1;
        }

        public int GetOffset()
        {
            // The same rule as GetLimit. With no OFFSET the result is -1, not 0, so an explicit
            // OFFSET 0 can still be recognised.
            return offsetExpr != null && offsetExpr.IsEvaluatable() ? offsetExpr.Evaluate().GetValueAsInt() : -1;
        }

        public bool IsDistinct()
        {
            return distinct;
        }

        public void SetDistinct(bool distinct)
        {
            this.distinct = distinct;
        }

        /// <summary>
        /// True when the limit was written as TOP n; the builder writes it back the same way.
        /// </summary>
        public bool IsTop()
        {
            return useTop;
        }

        public void SetTop(bool useTop)
        {
            this.useTop = useTop;
        }

        public bool GetFromLast()
        {
            return fromLast;
        }

        public override SqlCollection<SqlTable> GetWithClause()
        {
            return withClause;
        }

        public void SetWithClause(SqlCollection<SqlTable> with)
        {
            withClause = with ?? new SqlCollection<SqlTable>();
        }

        /// <summary>
        /// The dialect's select option (read by Dialect.ReadOption), or null.
        /// </summary>
        public SqlExpression GetOption()
        {
            return option;
        }

        public void SetOption(SqlExpression option)
        {
            this.option = option;
        }

        /// <summary>
        /// True when the select list holds a * column.
        /// </summary>
        public bool IsAsteriskQuery()
        {
            // Only top-level select-list items are checked. A * inside a sub-query column does not
            // count.
            foreach (SqlColumn column in columns)
            {
                if (column is SqlWildcardColumn)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when a FROM item joins another table.
        /// </summary>
        public override bool IsJoinQuery()
        {
            // Two or more FROM items count as a join even without a JOIN keyword, as in FROM a, b.
            if (tables.Size() > 1)
            {
                return true;
            }
            foreach (SqlTable t in tables)
            {
                if (t.HasJoin() || t.IsNestedJoinTable())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The joins of the FROM items, in order.
        /// </summary>
        public SqlCollection<SqlJoin> GetJoins()
        {
            SqlCollection<SqlJoin> joins = new SqlCollection<SqlJoin>();
            foreach (SqlTable t in tables)
            {
                // Follows the chain: each join's table carries the next join, and the walk stops
                // at the first table without one. Joins inside nested joins or nested queries are
                // not collected.
                for (SqlJoin join = t.GetJoin(); join != null; join = join.GetTable().GetJoin())
                {
                    joins.Add(join);
                }
            }
            return joins;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            // Visit order is the statement, then columns, FROM items, WHERE, GROUP BY and HAVING.
            // ORDER BY, LIMIT, OFFSET, WITH and the option are not visited here.
            visitor.Visit(this);
            foreach (SqlColumn column in columns)
            {
                column.Accept(visitor);
            }
            foreach (SqlTable t in tables)
            {
                t.Accept(visitor);
            }
            if (criteria != null)
            {
                criteria.Accept(visitor);
            }
            foreach (SqlExpression expr in groupBy)
            {
                expr.Accept(visitor);
            }
            if (havingClause != null)
            {
                havingClause.Accept(visitor);
            }
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            SqlQueryStatement other = (SqlQueryStatement)obj;
            // Every clause is cloned, so rewriting the copy leaves the source statement untouched.
            columns = (SqlCollection<SqlColumn>)other.columns.Clone();
            tables = (SqlCollection<SqlTable>)other.tables.Clone();
            // Re-points the single table at the cloned first FROM item, so it stays the same
            // object as tables[0]. With no FROM items it keeps what base.Copy set.
            table = tables.Size() > 0 ? tables.Get(0) : table;
            criteria = other.criteria == null ? null : (SqlConditionNode)other.criteria.Clone();
            groupBy = (SqlCollection<SqlExpression>)other.groupBy.Clone();
            havingClause = other.havingClause == null ? null : (SqlConditionNode)other.havingClause.Clone();
            orderBy = (SqlCollection<SqlOrderSpec>)other.orderBy.Clone();
            limitExpr = other.limitExpr == null ? null : (SqlExpression)other.limitExpr.Clone();
            offsetExpr = other.offsetExpr == null ? null : (SqlExpression)other.offsetExpr.Clone();
            distinct = other.distinct;
            eachGroupBy = other.eachGroupBy;
            fromLast = other.fromLast;
            useTop = other.useTop;
            withClause = (SqlCollection<SqlTable>)other.withClause.Clone();
            option = other.option == null ? null : (SqlExpression)other.option.Clone();
        }
    }
}
