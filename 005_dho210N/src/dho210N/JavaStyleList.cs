using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>A list in the handlers' Java style: Size the count, Get an item, Elements an enumeration.</summary>
  internal class JavaStyleList<T> : List<T> {
    public int Size(){ return Count; }
    public T Get(int i){ return this[i]; }
    public TypedItemEnumeration<T> Elements(){ return new TypedItemEnumeration<T>(this); }
    public void AddAll(IEnumerable<T> items){ AddRange(items); }
  }
}
