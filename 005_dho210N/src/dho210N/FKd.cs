using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FKd : FHn {
    public virtual void fv(FPF r){}
    public virtual void hQ(FaC c){}
    public virtual void vP(){}
    public virtual void va(){}
    public virtual FdC vd(){return null;}
    public virtual void vh(){}
    public dynamic ciw;
    public dynamic m;
    public dynamic ciy;
    public dynamic p;
    public dynamic O;
    public dynamic cjx;
    public dynamic r;
    public dynamic W;
    public dynamic B;
  }
}
