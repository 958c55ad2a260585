namespace ProviderMetadata
{
    /// <summary>
    /// Takes the data that arrives as a slice of a buffer.
    /// </summary>
    internal interface IDataHandler
    {
        void Cj(byte[] buffer, int offset, int count);
    }
}
