using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// Normalization option DummyTable: gives a query without FROM a stand-in table. Nothing in the part
  /// starts the normalization pipeline, so no job reaches this rule: it keeps the statement as it is.
  /// </summary>
  internal sealed class DummyTableRewriter : NormalizationRule {
    private IList<Exception> errors;

    public DummyTableRewriter(IList<Exception> errors) : base(EvdeFen.Sql.NormalizationOptions.DummyTable, null) {
      this.errors = errors;
    }

    protected internal override void Rewrite(EvdeFen.Sql.SqlStatement statement) {
    }

    protected internal override bool CanApply(EvdeFen.Sql.SqlStatement statement) {
      return statement is EvdeFen.Sql.SqlQueryStatement && statement.GetTable() == null;
    }
  }
}
