namespace ProviderMetadata
{
    /// <summary>
    /// A pooled connection's record: w is the connection string builder it was opened with.
    /// </summary>
    internal class ConnectionInfo
    {
        internal object w;
    }
}
