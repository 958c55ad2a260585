namespace ProviderMetadata
{
    /// <summary>
    /// The SSH callbacks of a wrapped connection (WrappedConnection): they log to the session's log and report
    /// to the context that J sets.
    /// </summary>
    internal class bcc
    {
        private readonly WrappedConnection connection;
        private readonly SqlLogger log;
        private qH context;

        public bcc(WrappedConnection connection, SqlLogger log)
        {
            this.connection = connection;
            this.log = log;
        }

        public void J(qH value)
        {
            context = value;
        }
    }
}
