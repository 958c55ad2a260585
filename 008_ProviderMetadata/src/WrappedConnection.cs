namespace ProviderMetadata
{
    /// <summary>
    /// An engine connection that wraps another and runs its SSH connections through it: x is the
    /// context that the wrapped connection runs in.
    /// </summary>
    internal abstract class WrappedConnection
    {
        internal abstract ConnectionContext x();
    }
}
