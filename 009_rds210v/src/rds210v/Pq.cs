using System;

namespace rds210v {
  /// <summary>
  /// Error raised by the operation scripts, carrying an "rsb:" style code beside the message.
  /// </summary>
  internal class Pq : Exception {
    private readonly string code;

    public Pq(string code, string message) : base(message) {
      this.code = code;
    }

    public string Code {
      get { return code; }
    }
  }
}
