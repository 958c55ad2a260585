using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Rewrites joins that hold a parenthesised join (NestedJoin). Nothing in the part starts the
  /// normalization pipeline, so no job reaches this step: it keeps the statement as it is.
  /// </summary>
  internal sealed class NestedJoinRewriter : QueryRewriter2 {
    public NestedJoinRewriter(QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
    }
  }
}
