namespace ProviderMetadata
{
    /// <summary>
    /// Holds the token store factory that the caller sets (MySQLConnection.SetTokenStoreFactory).
    /// </summary>
    internal class TokenStoreFactoryAdapter
    {
        private readonly object factory;

        public TokenStoreFactoryAdapter(object factory)
        {
            this.factory = factory;
        }
    }
}
