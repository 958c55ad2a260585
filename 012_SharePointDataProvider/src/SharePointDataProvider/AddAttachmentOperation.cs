namespace SharePointDataProvider
{
    /// <summary>
    /// spsAddAttachment: adds an attachment to a list item. 010 holds the operation (SharePointConnector.AddAttachmentOperation, an RSBOperation); this
    /// part runs that one through RequestContext.RunRsb.
    /// </summary>
    internal class AddAttachmentOperation : SharePointConnector.AddAttachmentOperation, IOperation
    {
        public void Execute(RequestContext context)
        {
            context.RunRsb(this);
        }
    }
}
