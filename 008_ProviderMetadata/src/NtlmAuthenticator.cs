namespace ProviderMetadata
{
    /// <summary>
    /// The NTLM messages of Windows authentication: D the domain user, U the password, J(int) the
    /// NTLM version; I starts the exchange, R is the negotiate message, h takes the server's
    /// challenge, V answers it and J() is the authenticate message. NTLM is not available here:
    /// I refuses, so Windows authentication fails with a DataAccessException.
    /// </summary>
    internal class NtlmAuthenticator
    {
        private string user;
        private string password;
        private int version;
        private string challenge;

        public void D(string domainUser)
        {
            user = domainUser;
        }

        public void U(string value)
        {
            password = value;
        }

        public void J(int ntlmVersion)
        {
            version = ntlmVersion;
        }

        public void I()
        {
            throw new DataAccessException("authentication_windows_client", "Windows (NTLM) authentication is not available.");
        }

        public string R()
        {
            throw new DataAccessException("authentication_windows_client", "Windows (NTLM) authentication is not available.");
        }

        public void h(string serverChallenge)
        {
            challenge = serverChallenge;
        }

        public void V()
        {
            throw new DataAccessException("authentication_windows_client", "Windows (NTLM) authentication is not available.");
        }

        public string J()
        {
            throw new DataAccessException("authentication_windows_client", "Windows (NTLM) authentication is not available.");
        }
    }
}
