namespace ConnectorMetadata
{
    /// <summary>
    /// Names of the GetSchema collections of a workbook: the list of collections, the tables
    /// (sheets, named ranges, defined tables) and their columns.
    /// </summary>
    internal static class SchemaCollections
    {
        public const string MetaDataCollections = "MetaDataCollections";
        public const string Tables = "Tables";
        public const string Columns = "Columns";
    }
}
