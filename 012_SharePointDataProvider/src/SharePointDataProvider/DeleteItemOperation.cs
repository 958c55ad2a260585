namespace SharePointDataProvider
{
    /// <summary>
    /// DELETE: removes list items by ID (Lists UpdateListItems, Cmd=Delete).
    /// </summary>
    internal class DeleteItemOperation : ListItemUpdateOperation
    {
        protected override string Command
        {
            get { return "Delete"; }
        }
    }
}
