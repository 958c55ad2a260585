using System;
using System.Collections.Generic;

namespace Cluster.Failover {
  /// <summary>
  /// A map kept in insertion order whose string keys match without regard to case (the part's
  /// name for 005's wQJ&lt;,&gt;).
  /// </summary>
  internal class StringIndexMap<K, V> {
    private readonly Dictionary<K, V> values;
    private readonly List<K> order = new List<K>();

    public StringIndexMap() {
      values = typeof(K) == typeof(string)
        ? new Dictionary<K, V>((IEqualityComparer<K>)(object)StringComparer.OrdinalIgnoreCase)
        : new Dictionary<K, V>();
    }

    /// <summary>Sets the value of a key, adding the key at the end when it is new.</summary>
    public void Put(K key, V value) {
      if (!values.ContainsKey(key))
        order.Add(key);
      values[key] = value;
    }

    /// <summary>The value of a key, or the type's default when the key is absent.</summary>
    public V Get(K key) {
      V value;
      return values.TryGetValue(key, out value) ? value : default(V);
    }

    /// <summary>The value of a key that is present.</summary>
    public V GetExisting(K key) {
      return values[key];
    }

    /// <summary>Whether the key is present; a missing (null) key is not.</summary>
    public bool ContainsKey(K key) {
      return key != null && values.ContainsKey(key);
    }

    public bool Remove(K key) {
      if (!values.Remove(key))
        return false;
      order.RemoveAll(k => values.Comparer.Equals(k, key));
      return true;
    }

    public void Clear() {
      values.Clear();
      order.Clear();
    }

    public int Count {
      get { return order.Count; }
    }

    /// <summary>The keys in the order they were first set.</summary>
    public IEnumerable<K> Keys {
      get { return order.ToArray(); }
    }
  }
}
