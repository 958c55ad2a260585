using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Rewrites criteria that stand in a join's ON condition (CriteriaInJoin). Nothing in the part starts
  /// the normalization pipeline, so no job reaches this step: it keeps the statement as it is.
  /// </summary>
  internal sealed class CriteriaInJoinRewriter : QueryRewriter2 {
    public CriteriaInJoinRewriter(QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
    }
  }
}
