using EvdeFen.Sql;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FHz {
    protected internal virtual bool cQ(SqlExpression e){return false;}
    protected internal virtual bool cc(SqlOrderSpec o){return false;}
    protected internal virtual bool cf(SqlExpression e){return false;}
    protected internal virtual void cj(SqlQueryStatement s){}
    public virtual void vB(){}
    public dynamic k(params object[] a) { return null; }
    public dynamic t(params object[] a) { return null; }
    public dynamic bgm;
    public dynamic bgl;
    public dynamic f;
    public dynamic B;
    public dynamic i;
  }
}
