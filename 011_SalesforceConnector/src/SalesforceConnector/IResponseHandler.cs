namespace SalesforceConnector
{
    /// <summary>
    /// Receives the records of a SOAP reply: CollectErrors for each record (in the context's
    /// output row), HandleResults with them all.
    /// </summary>
    internal interface IResponseHandler
    {
        void CollectErrors(CommandContext context);

        void HandleResults(ItemList<DataRow2> rows);
    }
}
