using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>A list in the handlers' Java style: jB the count, Qh an item, V an enumeration.</summary>
  internal class JavaStyleList<T> : List<T> {
    public int jB(){ return Count; }
    public T Qh(int i){ return this[i]; }
    public TypedItemEnumeration<T> V(){ return new TypedItemEnumeration<T>(this); }
    public void b(IEnumerable<T> items){ AddRange(items); }
  }
}
