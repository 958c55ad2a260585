namespace SalesforceConnector
{
    /// <summary>
    /// Holds the text of a reply.
    /// </summary>
    internal class ResponseReader
    {
        private string text;

        public void Set(string value) { text = value; }

        /// <summary>The reply text.</summary>
        public string k() { return text; }

        /// <summary>Reads the reply of the writer.</summary>
        public string n(HttpRequestWriter writer)
        {
            writer.i(this);
            writer.i();
            return text;
        }
    }
}
