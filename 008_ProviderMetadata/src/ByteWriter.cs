using System.Security.Cryptography;

namespace ProviderMetadata
{
    /// <summary>
    /// Makes random bytes: L the count, I the kind of source (3 a cryptographic one; every kind
    /// uses one here), J generates, h returns them.
    /// </summary>
    internal class ByteWriter
    {
        private int length;
        private int source;
        private byte[] bytes = new byte[0];

        public void L(int count)
        {
            length = count;
        }

        public void I(int kind)
        {
            source = kind;
        }

        public void J()
        {
            bytes = new byte[length];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
        }

        public byte[] h()
        {
            return bytes;
        }
    }
}
