namespace ProviderMetadata
{
    /// <summary>
    /// Reads a server packet that carries more authentication data: E steps over the three
    /// length bytes, a reads one byte (the sequence number, then the 0x01 marker), g returns the
    /// rest, the token.
    /// </summary>
    internal class AuthMoreDataReader : Asn1Reader
    {
        public AuthMoreDataReader(byte[] packet) : base(packet)
        {
        }

        public void E()
        {
            si(3);
        }

        public int a()
        {
            return sy();
        }

        public byte[] g()
        {
            return sN(vG());
        }
    }
}
