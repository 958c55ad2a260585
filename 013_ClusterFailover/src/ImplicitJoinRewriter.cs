using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Normalization options ImplicitCommaJoin, ImplicitNaturalJoin, ImplicitCrossJoin and
  /// ImplicitInnerJoin: the tables of a FROM list (FROM A, B, read as comma joins) are joined the
  /// way the option says. An inner join takes its ON condition from the WHERE: the equalities
  /// between a column of the joined table and a column of a table before it move there; a comma
  /// list with no such equality stays as it is. The comma join keeps the list.
  /// </summary>
  internal sealed class ImplicitJoinRewriter : QueryRewriter2 {
    private readonly EvdeFen.Sql.JoinType joinType;

    public ImplicitJoinRewriter(QueryRewriter2 next, IList<Exception> errors, EvdeFen.Sql.JoinType joinType) : base(next, errors) {
      this.joinType = joinType;
    }

    protected internal override void RewriteStatement(EvdeFen.Sql.SqlStatement statement, EvdeFen.Sql.IDataMetadata metadata) {
      EvdeFen.Sql.SqlQueryStatement query = statement as EvdeFen.Sql.SqlQueryStatement;
      if (query == null || joinType == EvdeFen.Sql.JoinType.COMMA || query.GetTables().Size() == 0) {
        return;
      }
      List<EvdeFen.Sql.SqlConditionNode> criteria = new List<EvdeFen.Sql.SqlConditionNode>();
      Split(query.GetCriteria(), criteria);
      List<EvdeFen.Sql.SqlTable> before = new List<EvdeFen.Sql.SqlTable>();
      for (EvdeFen.Sql.SqlTable table = query.GetTables().Get(0); table != null; table = table.GetJoin() == null ? null : table.GetJoin().GetTable()) {
        before.Add(table);
        EvdeFen.Sql.SqlJoin join = table.GetJoin();
        if (join == null || join.GetJoinType() != EvdeFen.Sql.JoinType.COMMA) {
          continue;
        }
        EvdeFen.Sql.SqlConditionNode on = null;
        if (joinType == EvdeFen.Sql.JoinType.INNER) {
          for (int i = 0; i < criteria.Count; i++) {
            if (Links(criteria[i], before, join.GetTable())) {
              on = on == null ? criteria[i] : new EvdeFen.Sql.SqlCondition(on, EvdeFen.Sql.SqlLogicalOperator.And, criteria[i]);
              criteria.RemoveAt(i--);
            }
          }
          if (on == null) {
            continue;
          }
        }
        table.SetJoin(new EvdeFen.Sql.SqlJoin(joinType, join.GetTable(), on));
      }
      EvdeFen.Sql.SqlConditionNode rest = null;
      foreach (EvdeFen.Sql.SqlConditionNode node in criteria) {
        rest = rest == null ? node : new EvdeFen.Sql.SqlCondition(rest, EvdeFen.Sql.SqlLogicalOperator.And, node);
      }
      query.SetCriteria(rest);
    }

    /// <summary>The conditions ANDed at the top of a WHERE.</summary>
    private static void Split(EvdeFen.Sql.SqlConditionNode node, List<EvdeFen.Sql.SqlConditionNode> into) {
      EvdeFen.Sql.SqlCondition condition = node as EvdeFen.Sql.SqlCondition;
      if (condition != null && condition.GetLogicOp() == EvdeFen.Sql.SqlLogicalOperator.And) {
        Split(condition.GetLeft(), into);
        Split(condition.GetRight(), into);
      } else if (node != null) {
        into.Add(node);
      }
    }

    /// <summary>Whether the condition is column = column between the joined table and one before it.</summary>
    private static bool Links(EvdeFen.Sql.SqlConditionNode node, List<EvdeFen.Sql.SqlTable> before, EvdeFen.Sql.SqlTable joined) {
      EvdeFen.Sql.SqlCriteria criteria = node as EvdeFen.Sql.SqlCriteria;
      if (criteria == null || criteria.GetOperator() != EvdeFen.Sql.ComparisonType.EQUAL) {
        return false;
      }
      EvdeFen.Sql.SqlGeneralColumn left = criteria.GetLeft() as EvdeFen.Sql.SqlGeneralColumn;
      EvdeFen.Sql.SqlGeneralColumn right = criteria.GetRight() as EvdeFen.Sql.SqlGeneralColumn;
      if (left == null || right == null || left.GetTable() == null || right.GetTable() == null) {
        return false;
      }
      return (Names(joined, left) && NamesAny(before, right)) || (Names(joined, right) && NamesAny(before, left));
    }

    private static bool NamesAny(List<EvdeFen.Sql.SqlTable> tables, EvdeFen.Sql.SqlColumn column) {
      foreach (EvdeFen.Sql.SqlTable table in tables) {
        if (Names(table, column)) {
          return true;
        }
      }
      return false;
    }

    private static bool Names(EvdeFen.Sql.SqlTable table, EvdeFen.Sql.SqlColumn column) {
      string name = table.HasAlias() ? table.GetAlias() : table.GetName();
      return string.Equals(name, column.GetTableName(), StringComparison.OrdinalIgnoreCase);
    }
  }
}
