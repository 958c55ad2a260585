namespace EvdeFen.Sql
{
    /// <summary>
    /// The Criteria normalization: each comparison is written column first. A comparison whose
    /// left side is a constant or parameter and whose right side is not (5 &lt; Price) is turned
    /// round with its operator mirrored (Price &gt; 5), so the rules and filters that read
    /// "column op value" find it.
    /// </summary>
    public class CriteriaModifier : SqlModifier
    {
        protected override SqlConditionNode Visit(SqlConditionNode node)
        {
            SqlConditionNode visited = base.Visit(node);
            SqlCriteria criteria = visited as SqlCriteria;
            if (criteria == null || criteria.GetRight() == null || !(criteria.GetLeft() is SqlValueExpression) || criteria.GetRight() is SqlValueExpression
                || criteria.GetRight() is SqlExpressionList)
            {
                return visited;
            }
            ComparisonType mirrored;
            switch (criteria.GetOperator())
            {
                case ComparisonType.EQUAL: mirrored = ComparisonType.EQUAL; break;
                case ComparisonType.NOT_EQUAL: mirrored = ComparisonType.NOT_EQUAL; break;
                case ComparisonType.BIGGER: mirrored = ComparisonType.SMALLER; break;
                case ComparisonType.BIGGER_EQUAL: mirrored = ComparisonType.SMALLER_EQUAL; break;
                case ComparisonType.SMALLER: mirrored = ComparisonType.BIGGER; break;
                case ComparisonType.SMALLER_EQUAL: mirrored = ComparisonType.BIGGER_EQUAL; break;
                default: return visited;
            }
            return new SqlCriteria(criteria.GetRight(), mirrored, criteria.GetLeft());
        }
    }
}
