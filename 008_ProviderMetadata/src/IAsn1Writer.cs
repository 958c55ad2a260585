namespace ProviderMetadata
{
    /// <summary>
    /// Writes the bytes of a DER token: sy one byte, vX two bytes high byte first.
    /// </summary>
    internal interface IAsn1Writer
    {
        void sy(int value);

        void vX(int value);
    }
}
