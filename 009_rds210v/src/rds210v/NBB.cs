using System.Collections.Generic;

namespace rds210v {
  /// <summary>
  /// The dictionary the scripts table and the operation inputs are kept in: o adds or replaces, M
  /// reads, A counts and j enumerates the keys.
  /// </summary>
  internal class NBB<K, V> : Dictionary<K, V> {
    public NBB() : base() {
    }

    public NBB(IEqualityComparer<K> comparer) : base(comparer) {
    }

    public void o(K key, V value) {
      this[key] = value;
    }

    public V M(K key) {
      V value;
      return TryGetValue(key, out value) ? value : default(V);
    }

    public int A() {
      return Count;
    }

    public Txd j() {
      return new Txd(Keys.GetEnumerator());
    }
  }
}
