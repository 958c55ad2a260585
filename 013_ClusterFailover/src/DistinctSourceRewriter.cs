using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Rewrites a DISTINCT query for the Distinct rule, inside SubQueryWrapRewriter. Nothing in the part
  /// starts the normalization pipeline, so no job reaches this step: it keeps the statement as it is.
  /// </summary>
  internal sealed class DistinctSourceRewriter : QueryRewriter2 {
    public DistinctSourceRewriter(QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
    }
  }
}
