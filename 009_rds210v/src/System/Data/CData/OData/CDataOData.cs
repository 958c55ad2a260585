namespace System.Data.CData.OData {
  internal static class CDataOData {
    /// <summary>
    /// The display name and the lower-case prefix of this data source.
    /// </summary>
    public static readonly string DataSourceName = "OData";
    public static readonly string ProviderPrefix = "odata";
  }
}
