namespace EvdeFen.Sql
{
    /// <summary>
    /// left IN (query), left NOT IN (query), or left op ANY/ALL (query). A criteria whose right
    /// side is the query as an expression.
    /// </summary>
    public class SqlConditionInSelect : SqlCriteria
    {
        private SqlQueryStatement rightQuery;
        private bool isAll;

        public SqlConditionInSelect(SqlExpression left, SqlQueryStatement rightQuery, bool isAll, ComparisonType op)
            : base(left, op, new SqlSubQueryExpression(rightQuery))
        {
            this.rightQuery = rightQuery;
            this.isAll = isAll;
        }

        public SqlQueryStatement GetRightQuery()
        {
            return rightQuery;
        }

        public bool IsAll()
        {
            return isAll;
        }

        public override bool IsEvaluatable()
        {
            return false;
        }

        public override SqlValue Evaluate()
        {
            return SqlValue.GetNullValueInstance();
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
            GetLeft().Accept(visitor);
            rightQuery.Accept(visitor);
        }

        public override object Clone()
        {
            return new SqlConditionInSelect((SqlExpression)GetLeft().Clone(), (SqlQueryStatement)rightQuery.Clone(), isAll, GetOperator());
        }
    }
}
