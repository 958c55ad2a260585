using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Normalization option ResolveObjectNames: resolves the names of the objects a query reads. Nothing in
  /// the part starts the normalization pipeline, so no job reaches this rule: it keeps the statement as
  /// it is.
  /// </summary>
  internal sealed class ResolveObjectNamesRewriter : NormalizationRule {
    private IList<Exception> errors;

    public ResolveObjectNamesRewriter(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.ResolveObjectNames, metadata) {
      this.errors = errors;
    }

    protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
    }

    protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
      return NormalizationRule.IsApplicableQuery(statement);
    }
  }
}
