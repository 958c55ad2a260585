namespace ProviderMetadata
{
    /// <summary>
    /// Reads one column's value from the bytes of the current row: Reset before each row,
    /// SetBytes with the value's bytes (a negative length for NULL), then GetValue in the engine
    /// type asked for.
    /// </summary>
    internal interface ColumnReaderBase
    {
        void Reset();
        void SetBytes(byte[] buffer, int offset, int length);
        object GetValue(int type);
    }
}
