using System.IO;

namespace SalesforceConnector
{
    /// <summary>
    /// Collects bytes: lB(b) adds one, L() gives them all, lB() ends the buffer.
    /// </summary>
    internal class ByteBuffer
    {
        private readonly MemoryStream bytes = new MemoryStream();

        public void lB(int value) { bytes.WriteByte((byte)value); }

        public void lB() { bytes.Flush(); }

        public byte[] L() { return bytes.ToArray(); }
    }
}
