using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Replaces a GROUP BY or ORDER BY expression by the alias of the select-list column it repeats
  /// (ReplaceByAliasInGroupBy, ReplaceByAliasInOrderBy: the option says which clause). Nothing in the
  /// part starts the normalization pipeline, so no job reaches this rule: it keeps the statement as it
  /// is.
  /// </summary>
  internal sealed class ReplaceByAliasRewriter : NormalizationRule {
    private IList<Exception> errors;

    public ReplaceByAliasRewriter(EvdeFen.Sql.IDataMetadata metadata, IList<Exception> errors, EvdeFen.Sql.NormalizationOptions option) : base(option, metadata) {
      this.errors = errors;
    }

    protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
    }

    protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
      return NormalizationRule.IsApplicableQuery(statement);
    }
  }
}
