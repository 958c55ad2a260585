namespace SharePointDataProvider
{
    /// <summary>
    /// spsUploadDocument and UploadDocument: uploads a document to a library. 010 holds the operation (SharePointConnector.UploadDocumentOperation, an RSBOperation); this
    /// part runs that one through RequestContext.RunRsb.
    /// </summary>
    internal class UploadDocumentOperation : SharePointConnector.UploadDocumentOperation, IOperation
    {
        public void Execute(RequestContext context)
        {
            context.RunRsb(this);
        }
    }
}
