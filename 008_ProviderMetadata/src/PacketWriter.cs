using System;
using System.IO;

namespace ProviderMetadata
{
    /// <summary>
    /// Builds the payload of one MySQL packet; D frames it with the 3-byte length and the
    /// sequence number.
    /// </summary>
    internal class PacketWriter
    {
        private MemoryStream payload = new MemoryStream();

        /// <summary>Appends bytes.</summary>
        public void c(byte[] data)
        {
            if (data != null)
                payload.Write(data, 0, data.Length);
        }

        /// <summary>Appends one byte.</summary>
        public void x(int value)
        {
            payload.WriteByte((byte)value);
        }

        /// <summary>Appends an integer of the given byte count, low byte first.</summary>
        public void k(long value, int size)
        {
            for (int i = 0; i < size; i++)
                payload.WriteByte((byte)(value >> (8 * i)));
        }

        /// <summary>Empties the payload.</summary>
        public void m()
        {
            payload = new MemoryStream();
        }

        /// <summary>The payload without a header.</summary>
        public byte[] ve()
        {
            return payload.ToArray();
        }

        /// <summary>The packet: length, sequence number and payload.</summary>
        public byte[] D(byte sequence)
        {
            return PacketHelpers.t(payload.ToArray(), sequence);
        }
    }
}
