namespace SharePointDataProvider
{
    /// <summary>
    /// UPDATE and spsUpdateItem: changes list items by ID (Lists UpdateListItems, Cmd=Update).
    /// </summary>
    internal class UpdateItemOperation : ListItemUpdateOperation
    {
        protected override string Command
        {
            get { return "Update"; }
        }
    }
}
