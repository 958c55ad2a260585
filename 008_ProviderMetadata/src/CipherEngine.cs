namespace ProviderMetadata
{
    /// <summary>
    /// The block cipher of protected SSH key files: R makes the key schedule, S encrypts and k
    /// decrypts a block in place. SSH is not available here (see SshClient), so the cipher is
    /// not either: each call refuses.
    /// </summary>
    internal static class CipherEngine
    {
        internal static void R(byte[] key, uint[] subKeys, uint[] sBoxes)
        {
            throw Refused();
        }

        internal static void S(byte[] block, uint[] subKeys, uint[] sBoxes)
        {
            throw Refused();
        }

        internal static void k(byte[] block, uint[] subKeys, uint[] sBoxes)
        {
            throw Refused();
        }

        private static DataAccessException Refused()
        {
            return new DataAccessException("SSH", "The SSH key-file cipher is not available.");
        }
    }
}
