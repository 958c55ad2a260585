using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// One step of a chain of query rewrites used by the normalization rules. A step is built on the
  /// step made before it (next) and runs first; a failure is added to the shared errors list and the
  /// chain goes on with the next step.
  /// </summary>
  internal class QueryRewriter2 {
    protected internal readonly QueryRewriter2 Next;
    protected internal readonly IList<Exception> Errors;

    public QueryRewriter2(QueryRewriter2 next, IList<Exception> errors) {
      Next = next;
      Errors = errors;
    }

    public void Rewrite(EvdeFen.Sql.SqlStatement statement, EvdeFen.Sql.IDataMetadata metadata) {
      try {
        RewriteStatement(statement, metadata);
      } catch (Exception ex) {
        Errors.Add(ex);
      }
      if (Next != null) {
        Next.Rewrite(statement, metadata);
      }
    }

    /// <summary>The step's own rewrite; the base step changes nothing.</summary>
    protected internal virtual void RewriteStatement(EvdeFen.Sql.SqlStatement statement, EvdeFen.Sql.IDataMetadata metadata) {
    }
  }
}
