namespace System.Data.CData.OData {
  /// <summary>Names of the GetSchema collections.</summary>
  internal static class SchemaCollections {
    /// <summary>
    /// These strings are the collection names that callers pass to GetSchema.
    /// </summary>
    public const string MetaDataCollections = "MetaDataCollections";
    public const string Tables = "Tables";
    public const string Views = "Views";
    public const string Columns = "Columns";
    public const string Procedures = "Procedures";
    public const string ProcedureParameters = "ProcedureParameters";
    public const string Indexes = "Indexes";
  }
}
