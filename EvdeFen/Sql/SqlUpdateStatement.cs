namespace EvdeFen.Sql
{
    /// <summary>
    /// UPDATE table SET column = value, ... [WHERE ...]; each column carries its value
    /// expression.
    /// </summary>
    public class SqlUpdateStatement : SqlStatement
    {
        private SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
        private SqlConditionNode criteria;

        public SqlUpdateStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public SqlUpdateStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            tokenizer.EnsureNextToken("UPDATE");
            SetTable(ReservedNames.ParseTable(tokenizer, dialectProcessor));
            tokenizer.EnsureNextToken("SET");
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
            this.columns = columns ?? new SqlCollection<SqlColumn>();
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
            SqlUpdateStatement copy = new SqlUpdateStatement((Dialect)null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            SqlUpdateStatement other = (SqlUpdateStatement)obj;
            columns = (SqlCollection<SqlColumn>)other.columns.Clone();
            criteria = other.criteria == null ? null : (SqlConditionNode)other.criteria.Clone();
        }
    }
}
