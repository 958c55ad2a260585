using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Typed hashtable (V(k): get, V(k, v): put, b: keys, N: remove).</summary>
  internal class wQJ<TKey, TValue> : KeyValueTable {
    /// <summary>
    /// A missing key and a stored null both give default(TValue), so for value types absence looks
    /// like a stored 0. A stored value of another type makes the cast throw.
    /// </summary>
    public TValue V(TKey key){ object v = C(key); return v == null ? default(TValue) : (TValue)v; }
    /// <summary>
    /// Returns the value the key held before, or default(TValue) if it held none.
    /// </summary>
    public TValue V(TKey key, TValue value){ object old = E(key, value); return old == null ? default(TValue) : (TValue)old; }
    public ItemEnumeration b(){ return q(); }
    public TValue N(TKey key){ object old = Remove(key); return old == null ? default(TValue) : (TValue)old; }
    public void Clear(){ map.Clear(); }
  }
}
