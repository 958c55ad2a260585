namespace ProviderMetadata
{
    /// <summary>
    /// One row of a system table, as an item over its element.
    /// </summary>
    internal class MetadataRow : ElementSettings
    {
        public MetadataRow(EntityAnnotations element, bool readOnly)
            : base(element, readOnly)
        {
        }
    }
}
