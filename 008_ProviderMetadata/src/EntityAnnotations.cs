namespace ProviderMetadata
{
    /// <summary>
    /// An element of an item: its name and the row it holds.
    /// </summary>
    internal class EntityAnnotations
    {
        private readonly string name;
        private readonly RowData row;

        public EntityAnnotations()
            : this(string.Empty, null)
        {
        }

        public EntityAnnotations(string name, RowData row)
        {
            this.name = name;
            this.row = row;
        }

        public string GetName()
        {
            return name;
        }

        public RowData GetRow()
        {
            return row;
        }
    }
}
