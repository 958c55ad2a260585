namespace SharePointDataProvider
{
    /// <summary>
    /// spsUpdateList: changes a list. 010 holds the operation (SharePointConnector.UpdateListOperation, an RSBOperation); this
    /// part runs that one through RequestContext.RunRsb.
    /// </summary>
    internal class UpdateListOperation : SharePointConnector.UpdateListOperation, IOperation
    {
        public void Execute(RequestContext context)
        {
            context.RunRsb(this);
        }
    }
}
