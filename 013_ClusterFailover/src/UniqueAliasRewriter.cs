using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Gives the columns of a select list aliases that differ (UniqueAlias). Nothing in the part starts the
  /// normalization pipeline, so no job reaches this step: it keeps the statement as it is.
  /// </summary>
  internal sealed class UniqueAliasRewriter : QueryRewriter2 {
    public UniqueAliasRewriter(QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
    }
  }
}
