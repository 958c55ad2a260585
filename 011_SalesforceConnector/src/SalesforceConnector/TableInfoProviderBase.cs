namespace SalesforceConnector
{
    /// <summary>
    /// The base of the pseudo-table providers (DbOptions.PseudoTableProvider): PhantomTableProvider.
    /// </summary>
    internal class TableInfoProviderBase
    {
    }
}
