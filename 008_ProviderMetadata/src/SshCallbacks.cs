namespace ProviderMetadata
{
    /// <summary>
    /// The SSH callbacks of a wrapped connection (WrappedConnection): they log to the session's log and report
    /// to the context that J sets.
    /// </summary>
    internal class SshCallbacks
    {
        private readonly WrappedConnection connection;
        private readonly SqlLogger log;
        private SshCallbackContext context;

        public SshCallbacks(WrappedConnection connection, SqlLogger log)
        {
            this.connection = connection;
            this.log = log;
        }

        public void J(SshCallbackContext value)
        {
            context = value;
        }
    }
}
