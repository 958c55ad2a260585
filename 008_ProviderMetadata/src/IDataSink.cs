namespace ProviderMetadata
{
    /// <summary>
    /// Takes each block of data that arrives, whole.
    /// </summary>
    internal interface IDataSink
    {
        void r(byte[] data);
    }
}
