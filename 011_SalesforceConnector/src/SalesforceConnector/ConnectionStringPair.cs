namespace SalesforceConnector
{
    /// <summary>
    /// One name=value pair of a connection string.
    /// </summary>
    internal class ConnectionStringPair
    {
        public readonly string Key;
        public readonly string Value;

        public ConnectionStringPair(string key, string value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>The name.</summary>
        public string w { get { return Key; } }
    }
}
