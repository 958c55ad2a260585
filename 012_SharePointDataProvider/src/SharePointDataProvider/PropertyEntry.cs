namespace SharePointDataProvider
{
    /// <summary>
    /// A connection setting of the catalog: its name (d).
    /// </summary>
    internal class PropertyEntry
    {
        public string d;

        public PropertyEntry(string name)
        {
            d = name;
        }
    }
}
