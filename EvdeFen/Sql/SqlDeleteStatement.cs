namespace EvdeFen.Sql
{
    /// <summary>
    /// DELETE [FROM] table [WHERE ...].
    /// </summary>
    public class SqlDeleteStatement : SqlStatement
    {
        private SqlConditionNode criteria;

        public SqlDeleteStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public SqlDeleteStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            tokenizer.EnsureNextToken("DELETE");
            if (tokenizer.LookaheadToken2().Equals("FROM"))
            {
                tokenizer.NextToken();
            }
            SetTable(ReservedNames.ParseTable(tokenizer, dialectProcessor));
            criteria = ReservedNames.ParseWhere(tokenizer, this);
        }

        public override StatementType GetStatementType()
        {
            return StatementType.DELETE;
        }

        public override SqlCollection<SqlColumn> GetColumns()
        {
            return new SqlCollection<SqlColumn>();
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
            if (criteria != null)
            {
                criteria.Accept(visitor);
            }
        }

        public override object Clone()
        {
            SqlDeleteStatement copy = new SqlDeleteStatement((Dialect)null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            criteria = ((SqlDeleteStatement)obj).criteria == null ? null : (SqlConditionNode)((SqlDeleteStatement)obj).criteria.Clone();
        }
    }
}
