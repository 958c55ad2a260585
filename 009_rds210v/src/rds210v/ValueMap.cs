using System.Collections.Generic;

namespace rds210v {
  /// <summary>
  /// The dictionary the scripts table and the operation inputs are kept in: o adds or replaces, Get
  /// reads, Size counts and GetKeyEnumerator enumerates the keys.
  /// </summary>
  internal class ValueMap<K, V> : Dictionary<K, V> {
    public ValueMap() : base() {
    }

    public ValueMap(IEqualityComparer<K> comparer) : base(comparer) {
    }

    public void o(K key, V value) {
      this[key] = value;
    }

    public V Get(K key) {
      V value;
      return TryGetValue(key, out value) ? value : default(V);
    }

    public int Size() {
      return Count;
    }

    public MapKeyEnumerator GetKeyEnumerator() {
      return new MapKeyEnumerator(Keys.GetEnumerator());
    }
  }
}
