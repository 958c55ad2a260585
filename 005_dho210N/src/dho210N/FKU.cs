using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FKU : FHn {
    public virtual void vG(FPF r){}
    public virtual void vR(gz b){}
    public virtual void vT(){}
    public virtual void vz(FPF r){}
    public dynamic w(params object[] a) { return null; }
    public dynamic F(params object[] a) { return null; }
    public dynamic vQ(params object[] a) { return null; }
    public dynamic v;
    public dynamic ciy;
    public dynamic ciz;
    public dynamic O;
    public dynamic r;
    public dynamic W;
    public dynamic c;
    public dynamic p;
    public dynamic V;
    public dynamic Q;
    public dynamic D;
    public dynamic t;
    public dynamic B;
  }
}
