namespace ProviderMetadata
{
    /// <summary>
    /// A connection that runs through an SSH tunnel.
    /// </summary>
    internal abstract class SshClientBase
    {
    }
}
