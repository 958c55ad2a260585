namespace EvdeFen.Sql
{
    /// <summary>
    /// The MinimizeCriteria normalization: a condition that says nothing is dropped. In an AND or
    /// OR, a side that repeats the other side goes; in an AND, a side made of constants alone that
    /// holds (1 = 1) goes; in an OR, a side of constants that fails goes. A WHERE left with nothing
    /// is removed.
    /// </summary>
    public class MinimizeCriteriaModifier : SqlModifier
    {
        private int depth;

        protected override SqlConditionNode Visit(SqlConditionNode node)
        {
            SqlConditionNode visited;
            depth++;
            try
            {
                visited = base.Visit(node);
            }
            finally
            {
                depth--;
            }
            if (depth == 0 && _clause == CLAUSE_TYPE.CRITERIA && IsConstantWith(visited, true))
            {
                return null;
            }
            SqlCondition condition = visited as SqlCondition;
            if (condition == null)
            {
                return visited;
            }
            SqlConditionNode left = condition.GetLeft();
            SqlConditionNode right = condition.GetRight();
            if (left.ToString() == right.ToString())
            {
                return left;
            }
            bool and = condition.GetLogicOp() == SqlLogicalOperator.And;
            // AND drops a side that always holds; OR drops a side that never holds.
            if (IsConstantWith(right, and))
            {
                return left;
            }
            if (IsConstantWith(left, and))
            {
                return right;
            }
            return visited;
        }

        private static bool IsConstantWith(SqlConditionNode node, bool outcome)
        {
            SqlCriteria criteria = node as SqlCriteria;
            if (criteria == null || criteria.GetRight() == null || !IsConstant(criteria.GetLeft()) || !IsConstant(criteria.GetRight()))
            {
                return false;
            }
            return criteria.Evaluate().GetValueAsBool() == outcome;
        }

        private static bool IsConstant(SqlExpression expr)
        {
            SqlValueExpression value = expr as SqlValueExpression;
            return value != null && !value.IsParameter();
        }
    }
}
