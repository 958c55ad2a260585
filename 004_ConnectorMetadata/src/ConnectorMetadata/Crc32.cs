using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The CRC-32 (IEEE) of the bytes given to Update.</summary>
    internal sealed class Crc32
    {
        private static readonly uint[] table = BuildTable();
        /// <summary>
        /// The state starts at all ones and GetResult XORs with all ones. With this table, the
        /// ASCII bytes "123456789" give 0xCBF43926.
        /// </summary>
        private uint crc = 0xffffffff;

        private static uint[] BuildTable()
        {
            uint[] result = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint value = i;
                for (int k = 0; k < 8; k++) value = (value & 1) != 0 ? 0xedb88320 ^ (value >> 1) : value >> 1;
                result[i] = value;
            }
            return result;
        }

        public void Update(byte[] buffer, int offset, int count)
        {
            // Update can be called repeatedly; the result covers every byte given so far.
            for (int i = offset; i < offset + count; i++) crc = table[(crc ^ buffer[i]) & 0xff] ^ (crc >> 8);
        }

        public long GetResult()
        {
            // Casting to long keeps the value non-negative.
            return (long)(crc ^ 0xffffffff);
        }
    }
}
