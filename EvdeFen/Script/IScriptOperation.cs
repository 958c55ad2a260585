namespace EvdeFen.Script
{
    /// <summary>
    /// An operation the runtime runs on its own. Parts whose operations have another shape run them
    /// by overriding ScriptContext.Execute.
    /// </summary>
    public interface IScriptOperation
    {
        void Execute(ScriptContext context);
    }
}
