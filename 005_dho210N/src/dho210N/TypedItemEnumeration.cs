using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System;

namespace dho210N {
  /// <summary>A typed enumeration over a list, read with vy/vx or MoveNext/Current.</summary>
  internal class TypedItemEnumeration<T> : ItemEnumeration {
    public TypedItemEnumeration(IEnumerable<T> items) : base(items.Cast<object>()) {}
    private T current;
    public bool MoveNext(){ if (!vy()) return false; current = (T)vx(); return true; }
    public T Current { get { return current; } }
  }
}
