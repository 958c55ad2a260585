namespace SalesforceConnector
{
    /// <summary>
    /// The store of the open paged queries of a connection ("statestore").
    /// </summary>
    internal class IteratorStateStore : ConnectionStore
    {
    }
}
