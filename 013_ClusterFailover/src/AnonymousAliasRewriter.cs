using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Normalization option AnonymousAlias: names columns that have no name. Nothing in the part starts the
  /// normalization pipeline, so no job reaches this rule: it keeps the statement as it is.
  /// </summary>
  internal sealed class AnonymousAliasRewriter : NormalizationRule {
    private IList<Exception> errors;

    public AnonymousAliasRewriter(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.AnonymousAlias, metadata) {
      this.errors = errors;
    }

    protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
    }

    protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
      return NormalizationRule.IsApplicableQuery(statement);
    }
  }
}
