namespace SharePointDataProvider
{
    /// <summary>
    /// An operation the part runs in a RequestContext: the handlers, the sps* procedures and the
    /// statement operations that SharePointProviderRegistry and SharePointOperationDispatcher name.
    /// RequestContext.Execute runs it on the shared script runtime.
    /// </summary>
    internal interface IOperation
    {
        void Execute(RequestContext context);
    }
}
