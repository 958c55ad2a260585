using EvdeFen.Sql;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class Kg {
    protected internal virtual bool cm(SqlOrderSpec o){return false;}
    protected internal virtual bool cx(SqlExpression e){return false;}
    protected internal virtual IQueryEvaluationResult fG(SqlQueryStatement s){return null;}
    protected internal virtual bool fz(SqlExpression e){return false;}
    public dynamic bfv;
  }
}
