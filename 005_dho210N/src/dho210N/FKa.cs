using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FKa : FHn {
    public virtual void hK(FPF s){}
    public virtual void hj(ColumnInfo c){}
    protected internal virtual void vW(){}
    public virtual void va(){}
    public dynamic f;
    public dynamic V;
    public dynamic ciz;
    public dynamic ciy;
    public dynamic W;
    public dynamic Q;
    public dynamic v;
    public dynamic t;
    public dynamic M;
    public dynamic B;
    public dynamic g;
  }
}
