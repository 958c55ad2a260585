using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Rewrites constant columns of a select list (ConstantColumn), reading them through
  /// ConstantColumnSource. Nothing in the part starts the normalization pipeline, so no job reaches this
  /// step: it keeps the statement as it is.
  /// </summary>
  internal sealed class ConstantColumnRewriter : QueryRewriter2 {
    public ConstantColumnRewriter(QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
    }
  }
}
