namespace ProviderMetadata
{
    /// <summary>
    /// A session with the server, as the data access checks it before each use.
    /// </summary>
    internal interface ConnectionBase
    {
        bool IsConnected();
    }
}
