using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>A stored procedure's parameters, in order.</summary>
  internal class ProcedureInfo : ListAccessor<SpParameterInfo> {
    private readonly List<SpParameterInfo> parameters = new List<SpParameterInfo>();

    public ProcedureInfo() {
    }

    public ProcedureInfo(SpParameterInfo[] parameters) {
      if (parameters != null)
        this.parameters.AddRange(parameters);
    }

    /// <summary>The number of parameters.</summary>
    public int Count {
      get { return parameters.Count; }
    }

    /// <summary>Adds a parameter.</summary>
    public void Add(SpParameterInfo parameter) {
      parameters.Add(parameter);
    }

    /// <summary>The parameter at a position.</summary>
    public SpParameterInfo Get(int index) {
      return parameters[index];
    }

    /// <summary>The name of the parameter at a position.</summary>
    public string GetName(int index) {
      return parameters[index].GetParameterName();
    }

    public SpParameterInfo[] GetParameters() {
      return parameters.ToArray();
    }
  }
}
