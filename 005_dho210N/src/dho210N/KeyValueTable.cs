using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Hashtable (C: get, E: put, q: keys, H: count).</summary>
  internal class KeyValueTable {
    protected readonly Dictionary<object, object> map = new Dictionary<object, object>();
    public object C(object key){ object v; return key != null && map.TryGetValue(Norm(key), out v) ? v : null; }
    public object E(object key, object value){ object old = C(key); map[Norm(key)] = value; return old; }
    public bool ContainsKey(object key){ return key != null && map.ContainsKey(Norm(key)); }
    public object Remove(object key){ object old = C(key); if (key != null) map.Remove(Norm(key)); return old; }
    public ItemEnumeration q(){ return new ItemEnumeration(map.Keys); }
    public int H(){ return map.Count; }
    /// <summary>Set by the item whose columns this map gives (HubSpotScriptItem.GetColumns): clearing the map clears the item.</summary>
    internal Action Cleared;
    public void Clear(){ map.Clear(); if (Cleared != null) Cleared(); }
    protected virtual object Norm(object key){ return key; }
  }
}
