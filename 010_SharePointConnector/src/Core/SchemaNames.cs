namespace SharePointConnector
{
    /// <summary>
    /// The GetSchema collection names.
    /// </summary>
    internal static class SchemaNames
    {
        /// <summary>
        /// Callers see these exact strings, so changing a value changes the collection name they
        /// must ask for.
        /// </summary>
        public const string MetaDataCollections = "MetaDataCollections";
        public const string Tables = "Tables";
        public const string Views = "Views";
        public const string Columns = "Columns";
        public const string Procedures = "Procedures";
        public const string ProcedureParameters = "ProcedureParameters";
    }
}
