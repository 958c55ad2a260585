using System;
using System.Security.Cryptography;

namespace ProviderMetadata
{
    /// <summary>
    /// Computes a digest: D takes a setting line (SHA3Version=...), O(bool) whether the result
    /// is hex text, k the algorithm (MD5, SHA1, SHA256, SHA384, SHA512; SHA-3 is not available
    /// here), W the data, a computes, O() returns the digest.
    /// </summary>
    internal class HashComputer
    {
        private string algorithm = "SHA1";
        private bool hexText;
        private byte[] data = new byte[0];
        private byte[] digest;

        public void D(string setting)
        {
        }

        public void O(bool encodeAsHex)
        {
            hexText = encodeAsHex;
        }

        public void k(string name)
        {
            algorithm = name;
        }

        public void W(byte[] input)
        {
            data = input ?? new byte[0];
        }

        public void a()
        {
            HashAlgorithm hash = HashAlgorithm.Create(algorithm);
            if (hash == null)
                throw new NotSupportedException("The hash algorithm " + algorithm + " is not available.");
            using (hash)
                digest = hash.ComputeHash(data);
            if (hexText)
                digest = System.Text.Encoding.ASCII.GetBytes(BitConverter.ToString(digest).Replace("-", "").ToLowerInvariant());
        }

        public byte[] O()
        {
            return digest;
        }
    }
}
