using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Flattens a query read from a nested query (TableExprWithQuery, after SubQueryWrapRewriter). Nothing
  /// in the part starts the normalization pipeline, so no job reaches this step: it keeps the statement
  /// as it is.
  /// </summary>
  internal sealed class TableExprRewriter : QueryRewriter2 {
    public TableExprRewriter(QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
    }
  }
}
