using System;

namespace ProviderMetadata
{
    /// <summary>
    /// Reads a byte buffer from a position that moves forward with each read.
    /// </summary>
    internal class Asn1Reader : IAsn1Reader
    {
        protected byte[] buffer;
        protected int position;

        public Asn1Reader(byte[] buffer)
        {
            this.buffer = buffer ?? new byte[0];
        }

        /// <summary>Skips count bytes.</summary>
        public void si(int count)
        {
            position += count;
        }

        /// <summary>True while bytes are left to read.</summary>
        public bool si()
        {
            return position < buffer.Length;
        }

        /// <summary>The bytes left to read.</summary>
        public int vG()
        {
            return buffer.Length - position;
        }

        /// <summary>The byte at the offset.</summary>
        public static int E(byte[] data, int offset)
        {
            return data[offset];
        }

        /// <summary>The 2-byte integer at the offset, low byte first.</summary>
        public static short O(byte[] data, int offset)
        {
            return BitConverter.ToInt16(data, offset);
        }

        /// <summary>The 4-byte integer at the offset, low byte first.</summary>
        public static int a(byte[] data, int offset)
        {
            return BitConverter.ToInt32(data, offset);
        }

        /// <summary>The 8-byte integer at the offset, low byte first.</summary>
        public static long h(byte[] data, int offset)
        {
            return BitConverter.ToInt64(data, offset);
        }

        /// <summary>The 8-byte floating point number (DOUBLE) at the offset.</summary>
        public static double J(byte[] data, int offset)
        {
            return BitConverter.ToDouble(data, offset);
        }

        /// <summary>The 4-byte floating point number (FLOAT) at the offset.</summary>
        public static float g(byte[] data, int offset)
        {
            return BitConverter.ToSingle(data, offset);
        }

        /// <summary>The bytes as an unsigned number, high byte first (a BIT value).</summary>
        public static ulong t(byte[] data, int offset, int length)
        {
            ulong value = 0;
            for (int i = 0; i < length; i++)
                value = (value << 8) | data[offset + i];
            return value;
        }

        /// <summary>The next byte, not taken.</summary>
        public int PeekByte()
        {
            return buffer[position];
        }

        /// <summary>Reads one byte.</summary>
        public int sy()
        {
            return buffer[position++];
        }

        /// <summary>Reads two bytes, high byte first (a DER length).</summary>
        public int vX()
        {
            int value = (buffer[position] << 8) | buffer[position + 1];
            position += 2;
            return value;
        }

        /// <summary>Reads the next count bytes.</summary>
        public byte[] sN(int count)
        {
            byte[] result = new byte[count];
            Array.Copy(buffer, position, result, 0, count);
            position += count;
            return result;
        }

        /// <summary>Reads count bytes into the target at the offset.</summary>
        public void CG(byte[] target, int offset, int count)
        {
            Array.Copy(buffer, position, target, offset, count);
            position += count;
        }

        /// <summary>Reads an integer of the given byte count, low byte first.</summary>
        public long ReadFixed(int size)
        {
            long value = 0;
            for (int i = 0; i < size; i++)
                value |= (long)buffer[position++] << (8 * i);
            return value;
        }

        /// <summary>Reads a length-encoded integer; -1 stands for the NULL marker 251.</summary>
        public long ReadLength()
        {
            int first = buffer[position++];
            switch (first)
            {
                case 251: return -1;
                case 252: return ReadFixed(2);
                case 253: return ReadFixed(3);
                case 254: return ReadFixed(8);
                default: return first;
            }
        }

        /// <summary>Reads bytes up to a zero byte, which is skipped.</summary>
        public byte[] ReadNullTerminated()
        {
            int end = Array.IndexOf(buffer, (byte)0, position);
            if (end < 0)
                end = buffer.Length;
            byte[] result = new byte[end - position];
            Array.Copy(buffer, position, result, 0, result.Length);
            position = Math.Min(buffer.Length, end + 1);
            return result;
        }

        /// <summary>Reads a length-encoded byte string; null for the NULL marker.</summary>
        public byte[] ReadLengthEncoded()
        {
            long length = ReadLength();
            return length < 0 ? null : sN((int)length);
        }
    }
}
