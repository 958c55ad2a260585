using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// The step ConstantColumnRewriter reads the constant columns through. Nothing in the part starts the
  /// normalization pipeline, so no job reaches this step: it keeps the statement as it is.
  /// </summary>
  internal sealed class ConstantColumnSource : QueryRewriter2 {
    public ConstantColumnSource(QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
    }
  }
}
