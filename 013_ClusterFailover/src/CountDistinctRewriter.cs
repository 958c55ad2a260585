using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Rewrites COUNT(DISTINCT ...) (Count_Distinct). Nothing in the part starts the normalization
  /// pipeline, so no job reaches this step: it keeps the statement as it is.
  /// </summary>
  internal sealed class CountDistinctRewriter : QueryRewriter2 {
    public CountDistinctRewriter(QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
    }
  }
}
