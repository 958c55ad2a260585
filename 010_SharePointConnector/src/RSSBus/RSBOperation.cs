namespace RSSBus
{
    /// <summary>
    /// An operation a script calls by name (registered in ProviderRegistry.OperationTypes) or a
    /// caller runs through RSBContext.Call. RSBContext.Execute runs it on the shared script runtime.
    /// </summary>
    public interface RSBOperation
    {
        string Info();

        void Exec(RSBContext context);
    }
}
