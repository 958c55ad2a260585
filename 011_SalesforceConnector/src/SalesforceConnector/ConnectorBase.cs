namespace SalesforceConnector
{
    /// <summary>
    /// The base of the SOAP operations: the context of the running call (k), the TLS status (s)
    /// and the address (o) of the last call.
    /// </summary>
    internal class ConnectorBase
    {
        protected internal CommandContext k;
        protected internal string s;
        protected internal string o;
        private bool logRequests;

        /// <summary>Whether request bodies are logged.</summary>
        protected internal void f(bool value) { logRequests = value; }
    }
}
