using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FHH {
    public FHH(params object[] a){} public FHH(){}
    public dynamic Wh(params object[] a) { return null; }
    public dynamic k(params object[] a) { return null; }
    public dynamic g(params object[] a) { return null; }
    public dynamic A(params object[] a) { return null; }
    public dynamic J(params object[] a) { return null; }
    public dynamic E(params object[] a) { return null; }
    public dynamic H(params object[] a) { return null; }
    public dynamic Wr(params object[] a) { return null; }
    public dynamic w(params object[] a) { return null; }
    public dynamic X(params object[] a) { return null; }
    public dynamic q(params object[] a) { return null; }
    public dynamic Z(params object[] a) { return null; }
    public dynamic F(params object[] a) { return null; }
    public dynamic u(params object[] a) { return null; }
    public dynamic N(params object[] a) { return null; }
    public dynamic p(params object[] a) { return null; }
    public dynamic Wm(params object[] a) { return null; }
    public dynamic WW(params object[] a) { return null; }
    public dynamic Wd(params object[] a) { return null; }
    public dynamic Wu(params object[] a) { return null; }
    public dynamic WN(params object[] a) { return null; }
    public dynamic Wo(params object[] a) { return null; }
    public dynamic WQ(params object[] a) { return null; }
    public dynamic r(params object[] a) { return null; }
    public dynamic Ws(params object[] a) { return null; }
    public dynamic D;
    public dynamic m;
    public dynamic W;
    public dynamic cjj;
    public dynamic cjk;
    public dynamic v;
    public dynamic cjl;
  }
}
