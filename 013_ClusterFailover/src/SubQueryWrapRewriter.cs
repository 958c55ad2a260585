using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Wraps the parts of a query that a flattened nested query cannot carry (TableExprWithQuery,
  /// Distinct). Nothing in the part starts the normalization pipeline, so no job reaches this step: it
  /// keeps the statement as it is.
  /// </summary>
  internal sealed class SubQueryWrapRewriter : QueryRewriter2 {
    public SubQueryWrapRewriter(QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
    }

    private readonly bool keepDistinct;

    /// <summary>The Distinct rule passes true: the wrapped query keeps its DISTINCT.</summary>
    public SubQueryWrapRewriter(QueryRewriter2 next, IList<Exception> errors, bool keepDistinct) : base(next, errors) {
      this.keepDistinct = keepDistinct;
    }
  }
}
