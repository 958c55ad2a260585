namespace ProviderMetadata
{
    /// <summary>
    /// A column added to a system table by configuration: its value is the extra information of
    /// that name on each listed object.
    /// </summary>
    internal class CustomColumn
    {
        internal readonly string Name;

        public CustomColumn(string name)
        {
            Name = name;
        }
    }
}
