namespace EvdeFen.Sql
{
    /// <summary>
    /// NOT condition.
    /// </summary>
    public class SqlConditionNot : SqlConditionNode
    {
        private SqlConditionNode condition;

        public SqlConditionNot(SqlConditionNode condition)
        {
            this.condition = condition;
        }

        public SqlConditionNode GetCondition()
        {
            return condition;
        }

        public override bool IsEvaluatable()
        {
            // Evaluatable exactly when the inner condition is.
            return condition.IsEvaluatable();
        }

        public override SqlValue Evaluate()
        {
            return new SqlValue(SqlValueType.BOOLEAN, !condition.Evaluate().GetValueAsBool());
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
            visitor.Visit(this);
            condition.Accept(visitor);
        }

        public override object Clone()
        {
            // Deep copy of the inner condition.
            return new SqlConditionNot((SqlConditionNode)condition.Clone());
        }
    }
}
