namespace ProviderMetadata
{
    /// <summary>
    /// The data a LOCAL INFILE request sends to the server: R its length, t reads the next bytes,
    /// Bd closes it.
    /// </summary>
    internal abstract class ResponseStream
    {
        public abstract long R();

        public abstract int t(byte[] buffer, int offset, int count);

        public abstract void Bd();
    }
}
