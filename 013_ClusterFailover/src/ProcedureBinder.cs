using System;

namespace Cluster.Failover {
  /// <summary>A prepared statement that takes its procedure's parameters from the statement that runs it.</summary>
  internal abstract class ProcedureBinder {
    public abstract void Bind(ProcedureStatementBase statement);
  }
}
