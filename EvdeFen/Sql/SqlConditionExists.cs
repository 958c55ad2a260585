namespace EvdeFen.Sql
{
    /// <summary>
    /// EXISTS (query).
    /// </summary>
    public class SqlConditionExists : SqlConditionNode
    {
        private SqlQueryStatement subQuery;

        public SqlConditionExists(SqlQueryStatement subQuery)
        {
            this.subQuery = subQuery;
        }

        public SqlQueryStatement GetSubQuery()
        {
            return subQuery;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            // Visits the EXISTS node before its subquery.
            visitor.Visit(this);
            subQuery.Accept(visitor);
        }

        public override object Clone()
        {
            // Clones the subquery, so the copy owns its own tree.
            return new SqlConditionExists((SqlQueryStatement)subQuery.Clone());
        }
    }
}
