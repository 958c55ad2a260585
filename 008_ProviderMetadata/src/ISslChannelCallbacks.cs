namespace ProviderMetadata
{
    /// <summary>
    /// The side of a TLS channel inside an SSH channel that receives the channel's events
    /// (decrypted data, certificate check, status).
    /// </summary>
    internal interface ISslChannelCallbacks
    {
    }
}
