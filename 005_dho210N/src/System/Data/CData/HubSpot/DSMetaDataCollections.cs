namespace System.Data.CData.HubSpot {
  /// <summary>Names of the GetSchema collections the provider serves.</summary>
  internal static class DSMetaDataCollections {
    public const string COLLECTION_NAME = "MetaDataCollections";
    public const string TABLES = "Tables";
    public const string COLUMNS = "Columns";
    public const string PROCEDURES = "Procedures";
  }
}
