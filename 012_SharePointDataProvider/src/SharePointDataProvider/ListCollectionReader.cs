namespace SharePointDataProvider
{
    /// <summary>
    /// Reads a feed of the site (the settings' url and repeatElementXPath) and pushes one row an
    /// entry: the lists of ListTableLoader.
    /// </summary>
    internal class ListCollectionReader : HandlerBase, IOperation
    {
        public void Execute(RequestContext context)
        {
            PrepareRequest(context);
            w(context);
        }
    }
}
