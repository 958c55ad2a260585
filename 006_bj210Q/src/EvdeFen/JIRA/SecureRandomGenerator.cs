using System;
using System.Security.Cryptography;

namespace EvdeFen.JIRA {
    /// <summary>Random bytes for keys and IVs.</summary>
    static class SecureRandomGenerator {
        /// <summary>
        /// Count must not be negative. Zero gives an empty array.
        /// </summary>
        public static byte[] GetBytes(int count) {
            byte[] bytes = new byte[count];
            using (var rng = RandomNumberGenerator.Create()) {
                rng.GetBytes(bytes);
            }
            return bytes;
        }
    }
}
