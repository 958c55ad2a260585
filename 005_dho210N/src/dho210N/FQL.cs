using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FQL : FKs {
    public FQL(params object[] a){} public FQL(){}
    public dynamic vU(params object[] a) { return null; }
    public dynamic T;
  }
}
