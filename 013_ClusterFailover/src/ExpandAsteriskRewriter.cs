using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Normalization option ExpandAsterisk: expands * into the table's columns. Nothing in the part starts
  /// the normalization pipeline, so no job reaches this rule: it keeps the statement as it is.
  /// </summary>
  internal sealed class ExpandAsteriskRewriter : NormalizationRule {
    private IList<Exception> errors;

    public ExpandAsteriskRewriter(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.ExpandAsterisk, metadata) {
      this.errors = errors;
    }

    protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
    }

    protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
      return NormalizationRule.IsApplicableQuery(statement);
    }
  }
}
