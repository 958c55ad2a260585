namespace SharePointDataProvider
{
    /// <summary>
    /// Receives each row an operation pushes when it is run through RequestContext.Go.
    /// </summary>
    internal interface IResultSink
    {
        void OnResultReceived(ConnectionParameters result);
    }
}
