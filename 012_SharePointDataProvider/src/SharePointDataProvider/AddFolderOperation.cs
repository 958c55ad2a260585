namespace SharePointDataProvider
{
    /// <summary>
    /// spsAddFolder: adds a folder to a library. 010 holds the operation (SharePointConnector.AddFolderOperation, an RSBOperation); this
    /// part runs that one through RequestContext.RunRsb.
    /// </summary>
    internal class AddFolderOperation : SharePointConnector.AddFolderOperation, IOperation
    {
        public void Execute(RequestContext context)
        {
            context.RunRsb(this);
        }
    }
}
