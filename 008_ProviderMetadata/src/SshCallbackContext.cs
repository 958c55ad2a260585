namespace ProviderMetadata
{
    /// <summary>
    /// A context that hands its SSH callbacks (SshCallbacks) the context they report to.
    /// </summary>
    internal abstract class SshCallbackContext : ConnectionContext
    {
    }
}
