using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part.</summary>
  internal class JsonValueKinds<TKind> {
    public static readonly int T = (int)FO.T, m = (int)FO.m, F = (int)FO.F, l = (int)FO.l, d = (int)FO.d;
  }
}
