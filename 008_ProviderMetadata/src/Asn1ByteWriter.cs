namespace ProviderMetadata
{
    /// <summary>
    /// A writer of bytes into memory.
    /// </summary>
    internal class Asn1ByteWriter : Asn1Writer
    {
    }
}
