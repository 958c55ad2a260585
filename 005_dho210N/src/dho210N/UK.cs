using System;

namespace dho210N {
  /// <summary>The failure of a request that ReaderDriver ran for a reader; its message is the request's.</summary>
  internal class UK : Exception {
    public UK(Exception inner) : base(inner.Message, inner) {
    }
  }
}
