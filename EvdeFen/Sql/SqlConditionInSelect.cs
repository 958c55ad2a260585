namespace EvdeFen.Sql
{
    /// <summary>
    /// left IN (query), left NOT IN (query), or left op ANY/ALL (query).
    /// </summary>
    public class SqlConditionInSelect : SqlConditionNode
    {
        private SqlExpression left;
        private SqlQueryStatement rightQuery;
        private bool isAll;
        private ComparisonType op;
        private SqlSubQueryExpression right;

        public SqlConditionInSelect(SqlExpression left, SqlQueryStatement rightQuery, bool isAll, ComparisonType op)
        {
            this.left = left;
            this.rightQuery = rightQuery;
            this.isAll = isAll;
            this.op = op;
        }

        public SqlExpression GetLeft()
        {
            return left;
        }

        public SqlQueryStatement GetRightQuery()
        {
            return rightQuery;
        }

        /// <summary>
        /// The query side as an expression; the same instance on each call.
        /// </summary>
        public SqlExpression GetRight()
        {
            return right ?? (right = new SqlSubQueryExpression(rightQuery));
        }

        public bool IsAll()
        {
            return isAll;
        }

        public ComparisonType GetOperator()
        {
            return op;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
            left.Accept(visitor);
            rightQuery.Accept(visitor);
        }

        public override object Clone()
        {
            return new SqlConditionInSelect((SqlExpression)left.Clone(), (SqlQueryStatement)rightQuery.Clone(), isAll, op);
        }
    }
}
