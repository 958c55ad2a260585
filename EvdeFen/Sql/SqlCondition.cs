namespace EvdeFen.Sql
{
    /// <summary>
    /// Two conditions joined by AND or OR.
    /// </summary>
    public class SqlCondition : SqlConditionNode
    {
        private SqlConditionNode left;
        private SqlLogicalOperator logicOp;
        private SqlConditionNode right;

        public SqlCondition(SqlConditionNode left, SqlLogicalOperator logicOp, SqlConditionNode right)
        {
            this.left = left;
            this.logicOp = logicOp;
            this.right = right;
        }

        public SqlConditionNode GetLeft()
        {
            return left;
        }

        public SqlConditionNode GetRight()
        {
            return right;
        }

        public SqlLogicalOperator GetLogicOp()
        {
            return logicOp;
        }

        public override bool IsEvaluatable()
        {
            return left.IsEvaluatable() && right.IsEvaluatable();
        }

        /// <summary>
        /// Both sides are always evaluated, with no short-circuit. Any operator other than Or is
        /// treated as And.
        /// </summary>
        public override SqlValue Evaluate()
        {
            bool l = left.Evaluate().GetValueAsBool();
            bool r = right.Evaluate().GetValueAsBool();
            return new SqlValue(SqlValueType.BOOLEAN, logicOp == SqlLogicalOperator.Or ? (l || r) : (l && r));
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            // Pre-order: this node first, then left, then right.
            visitor.Visit(this);
            left.Accept(visitor);
            right.Accept(visitor);
        }

        public override object Clone()
        {
            return new SqlCondition((SqlConditionNode)left.Clone(), logicOp, (SqlConditionNode)right.Clone());
        }
    }
}
