namespace SharePointDataProvider
{
    /// <summary>
    /// One name=value pair of a connection string.
    /// </summary>
    internal class ConnectionProperty
    {
        public string Name;
        public string Value;

        public ConnectionProperty(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
