namespace SharePointDataProvider
{
    /// <summary>
    /// INSERT: adds list items (Lists UpdateListItems, Cmd=New).
    /// </summary>
    internal class InsertItemOperation : ListItemUpdateOperation
    {
        protected override string Command
        {
            get { return "New"; }
        }
    }
}
