using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>
  /// The procedures that run locally (sys_installtriallicense, sys_activatelicense), each bound
  /// by a ".rsb" resource. The part ships no such resource: the licence procedures are not
  /// available, so every lookup finds nothing and the call is refused as a missing procedure.
  /// </summary>
  internal sealed class ProcedureCatalog {
    /// <summary>The kind of resource a lookup asks for: a procedure binding.</summary>
    public static readonly int S = 1;
    private readonly IDataSource source;

    public ProcedureCatalog(IDataSource source, object options) {
      this.source = source;
    }

    /// <summary>The binding resource of a name; none is shipped.</summary>
    public ResultSource I(string resourceName, int kind) {
      return null;
    }

    public global::QueryResult o(TI call, ColumnCollector collector) {
      throw new DataAccessException("ExecuteException", "The procedure '" + call.Name + "' does not exist.");
    }

    public void l(global::QueryResult result, ResultSource binding) {
    }
  }
}
