using EvdeFen.Script;

namespace System.Data.CData.OData {
  /// <summary>
  /// An operation the provider's scripts call by name (odataado*, core*): it runs on the
  /// connection implementation the script's context holds, reads the context's input item and
  /// pushes its rows.
  /// </summary>
  internal class ODataOperation : IScriptOperation {
    private readonly Action<ODataConnectionImplementation, ScriptContext> run;

    public ODataOperation(Action<ODataConnectionImplementation, ScriptContext> run) {
      this.run = run;
    }

    public void Execute(ScriptContext context) {
      run((ODataConnectionImplementation)context.GetObject(ODataConnectionImplementation.ConnectionObject), context);
    }
  }
}
