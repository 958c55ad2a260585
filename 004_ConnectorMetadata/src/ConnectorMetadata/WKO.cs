using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>Digests of bytes.</summary>
    internal static class WKO
    {
        /// <summary>The SHA-256 digest of the bytes (SHA-1 when strong is false).</summary>
        public static byte[] X(byte[] value, bool strong)
        {
            using (System.Security.Cryptography.HashAlgorithm hash = strong ? (System.Security.Cryptography.HashAlgorithm)System.Security.Cryptography.SHA256.Create() : System.Security.Cryptography.SHA1.Create())
            {
                return hash.ComputeHash(value);
            }
        }
    }
}
