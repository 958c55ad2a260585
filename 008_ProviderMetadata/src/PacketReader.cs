namespace ProviderMetadata
{
    /// <summary>
    /// Reads one MySQL packet as received, header included: the payload starts at offset 4.
    /// </summary>
    internal class PacketReader : Asn1Reader
    {
        public PacketReader(byte[] packet) : base(packet)
        {
        }
    }
}
