namespace ProviderMetadata
{
    /// <summary>
    /// A transport connection that an inner connection reports its disconnection to (y).
    /// </summary>
    internal abstract class ConnectionBase2
    {
        /// <summary>The connection was closed, with the code and description given.</summary>
        public virtual void y(int code, string description)
        {
        }
    }
}
