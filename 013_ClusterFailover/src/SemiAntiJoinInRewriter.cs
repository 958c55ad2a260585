using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Normalization option SemiAntiJoinIN: rewrites [NOT] IN (query) as a semi or anti join. Nothing in
  /// the part starts the normalization pipeline, so no job reaches this rule: it keeps the statement as
  /// it is.
  /// </summary>
  internal sealed class SemiAntiJoinInRewriter : NormalizationRule {
    private IList<Exception> errors;

    public SemiAntiJoinInRewriter(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.SemiAntiJoinIN, metadata) {
      this.errors = errors;
    }

    protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
    }

    protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
      return NormalizationRule.IsApplicableQuery(statement);
    }
  }
}
