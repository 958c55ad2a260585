using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>The record set a stored procedure is defined with: its parameters and result columns.</summary>
  internal sealed class XWQ {
    private readonly SpParameterInfo[] parameters;

    public XWQ(SpParameterInfo[] parameters) {
      this.parameters = parameters ?? new SpParameterInfo[0];
    }

    /// <summary>The number of entries.</summary>
    public int D() {
      return parameters.Length;
    }
  }
}
