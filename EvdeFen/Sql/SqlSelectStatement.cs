namespace EvdeFen.Sql
{
    /// <summary>
    /// A SELECT.
    /// </summary>
    public class SqlSelectStatement : SqlQueryStatement
    {
        public SqlSelectStatement()
            : base(null)
        {
        }

        public SqlSelectStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public SqlSelectStatement(SqlCollection<SqlColumn> columns, SqlConditionNode havingClause, SqlConditionNode criteria, SqlCollection<SqlOrderSpec> orderBy, SqlCollection<SqlExpression> groupBy, bool eachGroupBy, SqlCollection<SqlTable> tables, SqlCollection<SqlValueExpression> parameterList, bool fromLast, SqlExpression limitExpr, SqlExpression offsetExpr, bool distinct, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            // Null collections become empty ones, so the getters can be enumerated without checks.
            this.columns = columns ?? new SqlCollection<SqlColumn>();
            this.havingClause = havingClause;
            this.criteria = criteria;
            this.orderBy = orderBy ?? new SqlCollection<SqlOrderSpec>();
            this.groupBy = groupBy ?? new SqlCollection<SqlExpression>();
            this.eachGroupBy = eachGroupBy;
            // Goes through SetTables so the single table is set to the first FROM item.
            SetTables(tables);
            SetParameterList(parameterList);
            this.fromLast = fromLast;
            this.limitExpr = limitExpr;
            this.offsetExpr = offsetExpr;
            this.distinct = distinct;
        }

        /// <summary>
        /// Reads a SELECT from the tokenizer, which stands on the SELECT keyword.
        /// </summary>
        public SqlSelectStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            // All fields are filled by ParseSelectBody. This constructor itself sets nothing
            // beyond the dialect.
            ReservedNames.ParseSelectBody(this, tokenizer);
        }

        /// <summary>
        /// Lets the parser set the three flags read from the query head in one call. It is
        /// internal, so it is not part of the public surface.
        /// </summary>
        internal void SetParsedParts(bool distinct, bool useTop, bool eachGroupBy)
        {
            this.distinct = distinct;
            this.useTop = useTop;
            this.eachGroupBy = eachGroupBy;
        }

        public override object Clone()
        {
            // Builds an empty statement and lets Copy deep-clone every clause from this one.
            SqlSelectStatement copy = new SqlSelectStatement(null);
            copy.Copy(this);
            return copy;
        }
    }
}
