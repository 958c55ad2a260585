namespace EvdeFen.Sql
{
    /// <summary>
    /// DELETE [FROM] table [WHERE ...], or the batch form DELETE [FROM] table SELECT ... that
    /// takes the rows to delete from a query (GetSelect).
    /// </summary>
    public class SqlDeleteStatement : SqlUpdateOrDeleteStatement
    {
        private SqlConditionNode criteria;
        private SqlQueryStatement select;

        public SqlDeleteStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public SqlDeleteStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            tokenizer.EnsureNextToken("DELETE");
            // FROM is optional. "DELETE t" and "DELETE FROM t" give the same statement.
            if (tokenizer.LookaheadToken2().Equals("FROM"))
            {
                tokenizer.NextToken();
            }
            SetTable(ReservedNames.ParseTable(tokenizer, dialectProcessor));
            // In the batch form a query follows the table and no WHERE is read, so criteria stays
            // null.
            if (ReservedNames.ParseBatchQuery(tokenizer, this, null, out select))
            {
                return;
            }
            criteria = ReservedNames.ParseWhere(tokenizer, this);
        }

        public override StatementType GetStatementType()
        {
            return StatementType.DELETE;
        }

        public override SqlCollection<SqlColumn> GetColumns()
        {
            // A DELETE names no columns. A fresh empty list is returned on each call, so callers
            // can loop over it.
            return new SqlCollection<SqlColumn>();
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
            // Built with no dialect. Copy then brings over the state of the source.
            SqlDeleteStatement copy = new SqlDeleteStatement((Dialect)null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            // Criteria and select are cloned, so changes to the copy never reach the source
            // statement.
            criteria = ((SqlDeleteStatement)obj).criteria == null ? null : (SqlConditionNode)((SqlDeleteStatement)obj).criteria.Clone();
            select = ((SqlDeleteStatement)obj).select == null ? null : (SqlQueryStatement)((SqlDeleteStatement)obj).select.Clone();
        }
    }
}
