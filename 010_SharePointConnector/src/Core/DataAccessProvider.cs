namespace SharePointConnector
{
    /// <summary>
    /// The token store factory a caller hands RESTConnection.SetTokenStoreFactory, kept for every
    /// connection (ConnectionInfo.SetStore).
    /// </summary>
    internal class DataAccessProvider
    {
        public DataAccessProvider(object factory)
        {
            Factory = factory;
        }

        public object Factory { get; private set; }
    }
}
