using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class gg {
    public static dynamic I(params object[] a) { return null; }
    public static dynamic D(params object[] a) { return null; }
    public static dynamic p(params object[] a) { return null; }
    public static dynamic g(params object[] a) { return null; }
    public static dynamic o(params object[] a) { return null; }
    public static dynamic Yh(params object[] a) { return null; }
    public static dynamic X(params object[] a) { return null; }
    public static dynamic t(params object[] a) { return null; }
    public static dynamic q(params object[] a) { return null; }
    public static dynamic M(params object[] a) { return null; }
    public static dynamic O(params object[] a) { return null; }
    public static dynamic XP(params object[] a) { return null; }
    public static dynamic Xv(params object[] a) { return null; }
    public static dynamic YA(params object[] a) { return null; }
    public static dynamic C(params object[] a) { return null; }
    public static dynamic L(params object[] a) { return null; }
    public static dynamic u(params object[] a) { return null; }
    public static dynamic w(params object[] a) { return null; }
    public static dynamic S(params object[] a) { return null; }
    public static dynamic YJ(params object[] a) { return null; }
    public static dynamic Y(params object[] a) { return null; }
    public static dynamic k(params object[] a) { return null; }
  }
}
