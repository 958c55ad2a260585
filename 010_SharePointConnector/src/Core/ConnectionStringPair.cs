namespace SharePointConnector
{
    /// <summary>
    /// One name=value pair of a connection string.
    /// </summary>
    internal class ConnectionStringPair
    {
        /// <summary>
        /// Key and Value are set only here; nothing in this class trims or unquotes them.
        /// </summary>
        public ConnectionStringPair(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }

        public string Value { get; private set; }

        public string W
        {
            get { return Key; }
        }

        public string x
        {
            get { return Value; }
        }
        public string M;
    }
}
