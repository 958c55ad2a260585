namespace SalesforceConnector
{
    /// <summary>
    /// The paging cursor of a query served in pages: au(next) sets the "rows@next" value the next
    /// call of the query continues from.
    /// </summary>
    internal class PageProvider
    {
        private string next;

        public void au(string value) { next = value; }

        public string Next() { return next; }
    }
}
