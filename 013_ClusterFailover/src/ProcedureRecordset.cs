using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>The record set a stored procedure is defined with: its parameters and result columns.</summary>
  internal sealed class ProcedureRecordset {
    private readonly SpParameterInfo[] parameters;

    public ProcedureRecordset(SpParameterInfo[] parameters) {
      this.parameters = parameters ?? new SpParameterInfo[0];
    }

    /// <summary>The number of entries.</summary>
    public int GetCount() {
      return parameters.Length;
    }
  }
}
