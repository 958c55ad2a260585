namespace SharePointDataProvider
{
    /// <summary>
    /// An operation that reads the response of the request it sent in a second step.
    /// </summary>
    internal interface IResponseHandler
    {
        void ProcessResponse(RequestContext context);
    }
}
