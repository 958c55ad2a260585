namespace Cluster.Failover {
  /// <summary>
  /// Normalization option CriteriaWithNot: NOT is taken into the condition it stands before.
  /// NOT a = b becomes a &lt;&gt; b (and so on for each comparison, IN, IS NULL, LIKE and BETWEEN),
  /// NOT NOT x becomes x, and NOT (x AND y) becomes NOT x OR NOT y (and the reverse), so the
  /// criteria the part turns into filters carry no NOT.
  /// </summary>
  internal sealed class CriteriaWithNotModifier : EvdeFen.Sql.SqlModifier {
    protected override EvdeFen.Sql.SqlConditionNode Visit(EvdeFen.Sql.SqlConditionNode node) {
      EvdeFen.Sql.SqlConditionNode visited = base.Visit(node);
      EvdeFen.Sql.SqlConditionNot not = visited as EvdeFen.Sql.SqlConditionNot;
      if (not == null) {
        return visited;
      }
      EvdeFen.Sql.SqlConditionNode negated = Negate(not.GetCondition());
      return negated ?? visited;
    }

    /// <summary>The condition that holds when the given one does not; null when there is none to write.</summary>
    private EvdeFen.Sql.SqlConditionNode Negate(EvdeFen.Sql.SqlConditionNode node) {
      if (node is EvdeFen.Sql.SqlConditionNot) {
        return ((EvdeFen.Sql.SqlConditionNot)node).GetCondition();
      }
      EvdeFen.Sql.SqlCondition condition = node as EvdeFen.Sql.SqlCondition;
      if (condition != null) {
        EvdeFen.Sql.SqlConditionNode left = Visit(new EvdeFen.Sql.SqlConditionNot(condition.GetLeft()));
        EvdeFen.Sql.SqlConditionNode right = Visit(new EvdeFen.Sql.SqlConditionNot(condition.GetRight()));
        EvdeFen.Sql.SqlLogicalOperator op = condition.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And ? EvdeFen.Sql.SqlLogicalOperator.Or : EvdeFen.Sql.SqlLogicalOperator.And;
        return new EvdeFen.Sql.SqlCondition(left, op, right);
      }
      EvdeFen.Sql.SqlCriteria criteria = node as EvdeFen.Sql.SqlCriteria;
      if (criteria == null || criteria.GetRight() == null) {
        return null;
      }
      EvdeFen.Sql.ComparisonType op2;
      string custom = null;
      switch (criteria.GetOperator()) {
        case EvdeFen.Sql.ComparisonType.EQUAL: op2 = EvdeFen.Sql.ComparisonType.NOT_EQUAL; break;
        case EvdeFen.Sql.ComparisonType.NOT_EQUAL: op2 = EvdeFen.Sql.ComparisonType.EQUAL; break;
        case EvdeFen.Sql.ComparisonType.BIGGER: op2 = EvdeFen.Sql.ComparisonType.SMALLER_EQUAL; break;
        case EvdeFen.Sql.ComparisonType.BIGGER_EQUAL: op2 = EvdeFen.Sql.ComparisonType.SMALLER; break;
        case EvdeFen.Sql.ComparisonType.SMALLER: op2 = EvdeFen.Sql.ComparisonType.BIGGER_EQUAL; break;
        case EvdeFen.Sql.ComparisonType.SMALLER_EQUAL: op2 = EvdeFen.Sql.ComparisonType.BIGGER; break;
        case EvdeFen.Sql.ComparisonType.IN: op2 = EvdeFen.Sql.ComparisonType.NOT_IN; break;
        case EvdeFen.Sql.ComparisonType.NOT_IN: op2 = EvdeFen.Sql.ComparisonType.IN; break;
        case EvdeFen.Sql.ComparisonType.IS: op2 = EvdeFen.Sql.ComparisonType.IS_NOT; break;
        case EvdeFen.Sql.ComparisonType.IS_NOT: op2 = EvdeFen.Sql.ComparisonType.IS; break;
        case EvdeFen.Sql.ComparisonType.LIKE: op2 = EvdeFen.Sql.ComparisonType.CUSTOM; custom = "NOT LIKE"; break;
        case EvdeFen.Sql.ComparisonType.CUSTOM:
          string text = (criteria.GetCustomOp() ?? "").ToUpperInvariant();
          if (text == "NOT LIKE") {
            op2 = EvdeFen.Sql.ComparisonType.LIKE;
          } else if (text == "BETWEEN" || text == "NOT BETWEEN") {
            op2 = EvdeFen.Sql.ComparisonType.CUSTOM;
            custom = text == "BETWEEN" ? "NOT BETWEEN" : "BETWEEN";
          } else {
            return null;
          }
          break;
        default:
          return null;
      }
      return new EvdeFen.Sql.SqlCriteria(criteria.GetLeft(), op2, custom, criteria.GetRight(), criteria.GetEscape());
    }
  }
}
