using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Names the tables of nested queries (AppendNestedQueryTableName). Nothing in the part starts the
  /// normalization pipeline, so no job reaches this step: it keeps the statement as it is.
  /// </summary>
  internal sealed class NestedQueryTableNameRewriter : QueryRewriter2 {
    public NestedQueryTableNameRewriter(QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
    }
  }
}
