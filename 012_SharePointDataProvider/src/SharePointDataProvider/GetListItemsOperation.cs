namespace SharePointDataProvider
{
    /// <summary>
    /// spsListItems: the items of a list. 010 holds the operation (SharePointConnector.GetListItemsOperation, an RSBOperation); this
    /// part runs that one through RequestContext.RunRsb.
    /// </summary>
    internal class GetListItemsOperation : SharePointConnector.GetListItemsOperation, IOperation
    {
        public void Execute(RequestContext context)
        {
            context.RunRsb(this);
        }
    }
}
