namespace EvdeFen.Sql
{
    /// <summary>
    /// UPDATE table SET column = value, ... [WHERE ...], each column carrying its value
    /// expression; or the batch form UPDATE table [(columns)] SELECT ... that takes the new rows
    /// from a query (GetSelect).
    /// </summary>
    public class SqlUpdateStatement : SqlUpdateOrDeleteStatement
    {
        private SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
        private SqlConditionNode criteria;
        private SqlQueryStatement select;

        public SqlUpdateStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public SqlUpdateStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            tokenizer.EnsureNextToken("UPDATE");
            SetTable(ReservedNames.ParseTable(tokenizer, dialectProcessor));
            // The batch form returns here with no SET and no WHERE. Its query goes into select and
            // any listed columns into columns.
            if (ReservedNames.ParseBatchQuery(tokenizer, this, columns, out select))
            {
                return;
            }
            tokenizer.EnsureNextToken("SET");
            // SET needs at least one assignment, and each column keeps its own value expression.
            do
            {
                SqlGeneralColumn column = ReservedNames.ParseColumnName(tokenizer, dialectProcessor);
                tokenizer.EnsureNextToken("=");
                column.SetValueExpr(SqlExpressionParser.ParseExpression(tokenizer, this));
                columns.Add(column);
            }
            while (ReservedNames.SkipComma(tokenizer));
            criteria = ReservedNames.ParseWhere(tokenizer, this);
        }

        public override StatementType GetStatementType()
        {
            return StatementType.UPDATE;
        }

        public override SqlCollection<SqlColumn> GetColumns()
        {
            return columns;
        }

        public void SetColumns(SqlCollection<SqlColumn> columns)
        {
            // A null argument leaves an empty list rather than null.
            this.columns = columns ?? new SqlCollection<SqlColumn>();
        }

        /// <summary>
        /// The query of the batch form, or null.
        /// </summary>
        public SqlQueryStatement GetSelect()
        {
            return select;
        }

        public void SetSelect(SqlQueryStatement select)
        {
            this.select = select;
        }

        public override SqlConditionNode GetCriteria()
        {
            return criteria;
        }

        public override void SetCriteria(SqlConditionNode criteria)
        {
            this.criteria = criteria;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            // The visit order is the statement, then the table, each column, and then the
            // criteria. The batch query from GetSelect is not passed to the visitor.
            visitor.Visit(this);
            if (table != null)
            {
                table.Accept(visitor);
            }
            foreach (SqlColumn column in columns)
            {
                column.Accept(visitor);
            }
            if (criteria != null)
            {
                criteria.Accept(visitor);
            }
        }

        public override object Clone()
        {
            // The copy is built without a dialect; everything else comes from Copy.
            SqlUpdateStatement copy = new SqlUpdateStatement((Dialect)null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            SqlUpdateStatement other = (SqlUpdateStatement)obj;
            // The column list, criteria and batch query are taken through Clone rather than shared
            // by reference. A null criteria or query stays null.
            columns = (SqlCollection<SqlColumn>)other.columns.Clone();
            criteria = other.criteria == null ? null : (SqlConditionNode)other.criteria.Clone();
            select = other.select == null ? null : (SqlQueryStatement)other.select.Clone();
        }
    }
}
