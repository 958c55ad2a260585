using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Normalization option RightJoin: "A RIGHT JOIN B ON c" is read as "B LEFT JOIN A ON c", so the
  /// joins the part runs all keep the rows of their first table. Only a FROM of the two tables is
  /// turned round; a longer chain keeps its order.
  /// </summary>
  internal sealed class RightJoinRewriter : QueryRewriter2 {
    public RightJoinRewriter(QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
    }

    protected internal override void RewriteStatement(EvdeFen.Sql.SqlStatement statement, EvdeFen.Sql.IDataMetadata metadata) {
      EvdeFen.Sql.SqlQueryStatement query = statement as EvdeFen.Sql.SqlQueryStatement;
      if (query == null || query.GetTables().Size() != 1) {
        return;
      }
      EvdeFen.Sql.SqlTable left = query.GetTables().Get(0);
      EvdeFen.Sql.SqlJoin join = left.GetJoin();
      if (join == null || join.GetJoinType() != EvdeFen.Sql.JoinType.RIGHT || join.GetTable().GetJoin() != null) {
        return;
      }
      EvdeFen.Sql.SqlTable right = join.GetTable();
      left.SetJoin(null);
      right.SetJoin(new EvdeFen.Sql.SqlJoin(EvdeFen.Sql.JoinType.LEFT, left, join.GetCondition(), join.IsEach(), join.HasOuter()));
      query.GetTables().Set(0, right);
    }
  }
}
