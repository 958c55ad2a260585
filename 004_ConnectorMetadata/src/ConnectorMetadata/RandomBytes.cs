using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>Random bytes from the system's cryptographic generator.</summary>
    internal static class RandomBytes
    {
        /// <summary>
        /// count must not be negative; zero gives an empty array. Each call makes and disposes its
        /// own generator.
        /// </summary>
        public static byte[] Generate(int count)
        {
            byte[] bytes = new byte[count];
            using (System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create()) random.GetBytes(bytes);
            return bytes;
        }
    }
}
