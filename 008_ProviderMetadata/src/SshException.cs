namespace ProviderMetadata
{
    /// <summary>
    /// An error of the SSH tunnel, with its code.
    /// </summary>
    internal class SshException : DataAccessException
    {
        public SshException(string code, string message) : base(code, message)
        {
        }
    }
}
