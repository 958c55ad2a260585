namespace ProviderMetadata
{
    /// <summary>
    /// The major and minor version of a database server.
    /// </summary>
    internal class ServerVersion
    {
        private readonly int major;
        private readonly int minor;

        public ServerVersion(int major, int minor)
        {
            this.major = major;
            this.minor = minor;
        }

        public int GetMajor()
        {
            return major;
        }

        public int GetMinor()
        {
            return minor;
        }

        /// <summary>The major version.</summary>
        public int S
        {
            get { return major; }
        }
    }
}
