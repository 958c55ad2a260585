using EvdeFen.Script;

namespace rds210v {
  /// <summary>
  /// Error raised by the operation scripts and their operations, carrying an "rsb:" style code
  /// beside the message; with a script name when the script itself failed.
  /// </summary>
  internal class ODataScriptException : ScriptException {
    public ODataScriptException(string code, string message) : base(null, code, message) {
    }

    public ODataScriptException(string scriptName, string code, string message) : base(scriptName, code, message) {
    }
  }
}
