using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Normalization option ConcatFlatten: flattens nested concatenations. Nothing in the part starts the
  /// normalization pipeline, so no job reaches this rule: it keeps the statement as it is.
  /// </summary>
  internal sealed class ConcatFlattenRewriter : NormalizationRule {
    private IList<Exception> errors;

    public ConcatFlattenRewriter(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.ConcatFlatten, metadata) {
      this.errors = errors;
    }

    protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
    }

    protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
      return NormalizationRule.IsApplicableQuery(statement);
    }
  }
}
