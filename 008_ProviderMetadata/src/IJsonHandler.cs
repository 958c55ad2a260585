namespace ProviderMetadata
{
    /// <summary>
    /// Takes JSON text as it is written: Write a whole buffer, WriteBuffer a slice, Flush and
    /// Close at the end.
    /// </summary>
    internal interface IJsonHandler
    {
        void Write(char[] buffer);

        void WriteBuffer(char[] buffer, int offset, int length);

        void Flush();

        void Close();
    }
}
