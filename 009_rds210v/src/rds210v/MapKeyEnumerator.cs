using System.Collections;

namespace rds210v {
  /// <summary>
  /// Enumerator over the keys of a ValueMap: MoveNext moves to the next key, GetCurrent returns it.
  /// </summary>
  internal class MapKeyEnumerator {
    private readonly IEnumerator inner;

    public MapKeyEnumerator(IEnumerator inner) {
      this.inner = inner;
    }

    public bool MoveNext() {
      return inner.MoveNext();
    }

    public object GetCurrent() {
      return inner.Current;
    }
  }
}
