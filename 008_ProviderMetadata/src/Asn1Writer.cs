using System.IO;

namespace ProviderMetadata
{
    /// <summary>
    /// Collects bytes written in order; ve returns them.
    /// </summary>
    internal abstract class Asn1Writer : IAsn1Writer
    {
        protected readonly MemoryStream output = new MemoryStream();

        public void WriteByte(int value)
        {
            output.WriteByte((byte)value);
        }

        public void Write(byte[] data)
        {
            output.Write(data, 0, data.Length);
        }

        /// <summary>Writes an integer of the given byte count, low byte first.</summary>
        public void WriteFixed(long value, int size)
        {
            for (int i = 0; i < size; i++)
                output.WriteByte((byte)(value >> (8 * i)));
        }

        /// <summary>Writes a length-encoded integer.</summary>
        public void WriteLength(long value)
        {
            if (value < 251)
                WriteByte((int)value);
            else if (value < 0x10000)
            {
                WriteByte(252);
                WriteFixed(value, 2);
            }
            else if (value < 0x1000000)
            {
                WriteByte(253);
                WriteFixed(value, 3);
            }
            else
            {
                WriteByte(254);
                WriteFixed(value, 8);
            }
        }

        /// <summary>Writes one byte.</summary>
        public void sy(int value)
        {
            WriteByte(value);
        }

        /// <summary>Writes two bytes, high byte first (a DER length).</summary>
        public void vX(int value)
        {
            output.WriteByte((byte)(value >> 8));
            output.WriteByte((byte)value);
        }

        public void vj(byte[] data)
        {
            Write(data);
        }

        /// <summary>The bytes written.</summary>
        public byte[] ve()
        {
            return output.ToArray();
        }
    }
}
