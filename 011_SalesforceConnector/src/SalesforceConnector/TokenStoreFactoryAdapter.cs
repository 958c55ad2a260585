namespace SalesforceConnector
{
    /// <summary>
    /// Hands a caller's token store factory to the native connections.
    /// </summary>
    internal class TokenStoreFactoryAdapter
    {
        public readonly object Factory;

        public TokenStoreFactoryAdapter(object factory)
        {
            Factory = factory;
        }
    }
}
