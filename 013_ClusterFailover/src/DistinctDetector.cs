namespace Cluster.Failover {
  /// <summary>
  /// Walks a statement and notes whether it, or a query inside it, selects DISTINCT (the Distinct
  /// rule's check). The statement's Accept hands on the queries of its tables.
  /// </summary>
  internal sealed class DistinctDetector : EvdeFen.Sql.ISqlQueryVisitor {
    private bool distinct;

    public bool HasDistinct() {
      return distinct;
    }

    public void Visit(EvdeFen.Sql.SqlStatement stmt) {
      EvdeFen.Sql.SqlQueryStatement query = stmt as EvdeFen.Sql.SqlQueryStatement;
      if (query != null && query.IsDistinct()) {
        distinct = true;
      }
    }

    public void Visit(EvdeFen.Sql.SqlTable table) {
    }

    public void Visit(EvdeFen.Sql.SqlColumn column) {
    }

    public void Visit(EvdeFen.Sql.SqlConditionNode criteria) {
    }
  }
}
