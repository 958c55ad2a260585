namespace SalesforceConnector
{
    /// <summary>
    /// The GetSchema collection names.
    /// </summary>
    internal static class SchemaCollections
    {
        /// <summary>
        /// These are the collection names GetSchema accepts; each value equals its constant's name.
        /// </summary>
        public const string MetaDataCollections = "MetaDataCollections";
        public const string Tables = "Tables";
        public const string Columns = "Columns";
        public const string Indexes = "Indexes";
    }
}
