using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Ties each column of a query to the FROM item it reads (ResolveTableAlias, and the first step
  /// of TableExprWithQuery): the engine's ResolveTableAlias rule.
  /// </summary>
  internal sealed class AliasResolveRewriter : QueryRewriter2 {
    public AliasResolveRewriter(QueryRewriter2 next, IList<Exception> errors) : base(next, errors) {
    }

    protected internal override void RewriteStatement(EvdeFen.Sql.SqlStatement statement, EvdeFen.Sql.IDataMetadata metadata) {
      new EvdeFen.Sql.SqlParser(statement).Normalize(EvdeFen.Sql.NormalizationOption.BuildNormalizationOption(new string[] { "ResolveTableAlias" }), metadata);
    }
  }
}
