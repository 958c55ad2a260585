namespace ProviderMetadata
{
    /// <summary>
    /// Protocol limits: daf is the default number of requests a channel keeps in flight.
    /// </summary>
    internal static class ProtocolLimits
    {
        internal const int daf = 1;
    }
}
