using System.Collections;

namespace rds210v {
  /// <summary>
  /// Enumerator over the keys of an NBB: qT moves to the next key, qB returns it.
  /// </summary>
  internal class Txd {
    private readonly IEnumerator inner;

    public Txd(IEnumerator inner) {
      this.inner = inner;
    }

    public bool qT() {
      return inner.MoveNext();
    }

    public object qB() {
      return inner.Current;
    }
  }
}
