using EvdeFen.Sql.HubSpot;
using System.Collections.Generic;
using System;

namespace EvdeFen.Sql {
  /// <summary>Written from its callers in this part.</summary>
  internal class ArrayList<T> : List<T> {
    public int Size(){ return Count; }
    public T Get(int i){ return this[i]; }
  }
}
