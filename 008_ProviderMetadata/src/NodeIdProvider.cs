namespace ProviderMetadata
{
    /// <summary>
    /// The node id that a licence is bound to; none is made, since no licence is accepted.
    /// </summary>
    internal static class NodeIdProvider
    {
        internal static string P()
        {
            return "";
        }
    }
}
