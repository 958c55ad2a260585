using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>A list that takes its items as objects (Add, Contains), J the count, t an item.</summary>
  internal class ObjectList<T> : List<T> {
    public void Add(object o){ base.Add((T)o); }
    public bool Contains(object o){ return o is T && base.Contains((T)o); }
    public int J(){ return Count; }
    public T t(int i){ return this[i]; }
    public void Sort(IComparer comparer){ base.Sort((a, b) => comparer.Compare(a, b)); }
  }
}
