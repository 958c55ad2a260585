using System.Collections.Generic;
using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Java-style iterator over a snapshot of values.</summary>
  internal class Iterator {
    private readonly System.Collections.IList items; private int pos;
    /// <summary>
    /// The list is held, not copied; HashMap.KeyIterator hands over a fresh copy.
    /// </summary>
    public Iterator(System.Collections.IList items){ this.items = items; }
    public bool HasNext(){ return pos < items.Count; }
    /// <summary>
    /// No bounds check: callers test HasNext first, and past the end the list's indexer throws.
    /// </summary>
    public object Next(){ return items[pos++]; }
  }
}
