using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System;

namespace dho210N {
  /// <summary>An enumeration over a snapshot of items: vy tells whether one is left, vx takes it.</summary>
  internal class ItemEnumeration : IDisposable {
    private readonly List<object> items; private int pos;
    public void Dispose(){}
    public ItemEnumeration(IEnumerable<object> items){ this.items = items.ToList(); }
    public bool vy(){ return pos < items.Count; }
    public object vx(){ return items[pos++]; }
  }
}
