using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Rewrites criteria that compare with a sub-query (CriteriaWithSubQuery). Nothing in the part starts
  /// the normalization pipeline, so no job reaches this step: it keeps the statement as it is.
  /// </summary>
  internal sealed class SubQueryCriteriaRewriter : QueryRewriter2 {
    private readonly EvdeFen.Sql.NormalizationOptions option;

    public SubQueryCriteriaRewriter(EvdeFen.Sql.NormalizationOptions option, QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
      this.option = option;
    }
  }
}
