using EvdeFen.Sql.HubSpot;
using System.Collections.Generic;
using System;

namespace EvdeFen.Sql {
  /// <summary>Written from its callers in this part.</summary>
  internal class HashMap<TKey, TValue> : Dictionary<TKey, TValue> {
    /// <summary>
    /// add and Put overwrite an existing key rather than throwing as Dictionary.Add does.
    /// </summary>
    public void add(TKey k, TValue v){ this[k] = v; }
    /// <summary>
    /// A missing key gives default(TValue), null for reference types, instead of an exception.
    /// </summary>
    public TValue get(TKey k){ TValue v; return TryGetValue(k, out v) ? v : default(TValue); }
    public void Put(TKey k, TValue v){ this[k] = v; }
    public TValue Get(TKey k){ return get(k); }
    /// <summary>
    /// Keys are copied first, so the map may change while the iterator is used.
    /// </summary>
    public Iterator KeyIterator(){ return new Iterator(new List<TKey>(Keys)); }
  }
}
