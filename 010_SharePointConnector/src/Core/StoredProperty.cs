namespace SharePointConnector
{
    /// <summary>
    /// A documented connection property: its name as the connection string spells it.
    /// </summary>
    internal class StoredProperty
    {
        public StoredProperty(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
