using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FKn : FHn {
    public virtual void vG(FPF r){}
    public virtual void vR(gz b){}
    public virtual void vT(){}
    public virtual void vz(FPF r){}
    public dynamic vQ(params object[] a) { return null; }
    public dynamic F(params object[] a) { return null; }
    public dynamic ciz;
    public dynamic W;
    public dynamic Q;
    public dynamic c;
    public dynamic D;
    public dynamic j;
    public dynamic B;
  }
}
