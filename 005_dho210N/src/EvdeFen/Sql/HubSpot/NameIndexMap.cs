using System.Collections.Generic;
using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>The columns of rows by name (case ignored), each with its position in the rows' values.</summary>
  internal class NameIndexMap : Dictionary<string, object> {
    public NameIndexMap() : base(StringComparer.OrdinalIgnoreCase) { }
    public void Put(string name, object index) { this[name] = index; }
    /// <summary>The position of a column; null when there is none of that name.</summary>
    public object Get(string name) { object index; return name != null && TryGetValue(name, out index) ? index : null; }
    public int Size() { return Count; }
  }
}
