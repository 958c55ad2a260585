using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FKb : FHn {
    public virtual void vl(){}
    public virtual void vT(){}
    public virtual void vR(gz b){}
    public virtual void vz(FPF r){}
    public virtual void vG(FPF r){}
    public dynamic Q;
    public dynamic B;
  }
}
