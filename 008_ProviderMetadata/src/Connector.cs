namespace ProviderMetadata
{
    /// <summary>
    /// A host tool's view of this provider: the catalogue of connection properties it shows.
    /// </summary>
    internal class Connector
    {
        private readonly ConnectionPropertyBase properties;

        public Connector(ConnectionPropertyBase properties)
        {
            this.properties = properties;
        }
    }
}
