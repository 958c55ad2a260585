namespace ProviderMetadata
{
    /// <summary>
    /// A connection that a socket or SSH engine reports its events to (connected, data in,
    /// disconnected, ...). Each connection names its own handlers.
    /// </summary>
    internal interface IConnectionCallbacks
    {
    }
}
