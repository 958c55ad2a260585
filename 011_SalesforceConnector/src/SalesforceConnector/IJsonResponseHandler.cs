namespace SalesforceConnector
{
    /// <summary>
    /// Receives each record of a JSON reply, flattened into the context's output row.
    /// </summary>
    internal interface IJsonResponseHandler
    {
        void OnJsonRecord(CommandContext context);
    }
}
