namespace ProviderMetadata
{
    /// <summary>
    /// Reads the bytes of a DER token: sy one byte, vX two bytes high byte first.
    /// </summary>
    internal interface IAsn1Reader
    {
        int sy();

        int vX();
    }
}
