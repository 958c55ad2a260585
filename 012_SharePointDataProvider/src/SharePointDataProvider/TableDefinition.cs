namespace SharePointDataProvider
{
    /// <summary>
    /// The columns (dhf) of a table being described and its entity name (u).
    /// </summary>
    internal class TableDefinition
    {
        public ItemList<RowRecord> dhf = new ItemList<RowRecord>();
        public string u;
    }
}
