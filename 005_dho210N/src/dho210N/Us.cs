using System;

namespace dho210N {
  /// <summary>The failure of a handler, with the message (or the exception) it reports.</summary>
  internal class Us : Exception {
    public Us(object detail) : base(detail is Exception ? ((Exception)detail).Message : Convert.ToString(detail), detail as Exception) {}
    public Us(){}
  }
}
