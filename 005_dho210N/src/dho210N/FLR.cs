using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part.</summary>
  internal static class FLR {
    public static ItemEnumeration kP<TKey, TValue>(wQJ<TKey, TValue> map){ return map.b(); }
  }
}
