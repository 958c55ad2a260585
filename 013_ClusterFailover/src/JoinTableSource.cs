using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// The step the implicit comma, natural and inner joins run after ImplicitJoinRewriter (not the cross
  /// join). Nothing in the part starts the normalization pipeline, so no job reaches this step: it keeps
  /// the statement as it is.
  /// </summary>
  internal sealed class JoinTableSource : QueryRewriter2 {
    public JoinTableSource(QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
    }
  }
}
