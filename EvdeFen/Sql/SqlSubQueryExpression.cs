namespace EvdeFen.Sql
{
    /// <summary>
    /// A parenthesised query used as a value.
    /// </summary>
    public class SqlSubQueryExpression : SqlExpression
    {
        private SqlQueryStatement query;

        public SqlSubQueryExpression(SqlQueryStatement query)
        {
            this.query = query;
        }

        public SqlQueryStatement GetQuery()
        {
            return query;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            // Only the query is visited. The expression node itself is not passed to the visitor.
            query.Accept(visitor);
        }

        public override object Clone()
        {
            // A deep copy. The query must not be null.
            return new SqlSubQueryExpression((SqlQueryStatement)query.Clone());
        }
    }
}
