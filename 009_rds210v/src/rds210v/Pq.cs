using EvdeFen.Script;

namespace rds210v {
  /// <summary>
  /// Error raised by the operation scripts and their operations, carrying an "rsb:" style code
  /// beside the message; with a script name when the script itself failed.
  /// </summary>
  internal class Pq : ScriptException {
    public Pq(string code, string message) : base(null, code, message) {
    }

    public Pq(string scriptName, string code, string message) : base(scriptName, code, message) {
    }
  }
}
