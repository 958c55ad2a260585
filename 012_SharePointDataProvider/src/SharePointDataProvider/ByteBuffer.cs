using System.IO;

namespace SharePointDataProvider
{
    /// <summary>
    /// A growing buffer of bytes.
    /// </summary>
    internal class ByteBuffer
    {
        private readonly MemoryStream data = new MemoryStream();

        /// <summary>Appends count bytes of buffer from offset.</summary>
        public void B(byte[] buffer, int offset, int count)
        {
            data.Write(buffer, offset, count);
        }

        /// <summary>The bytes.</summary>
        public byte[] t()
        {
            return data.ToArray();
        }
    }
}
