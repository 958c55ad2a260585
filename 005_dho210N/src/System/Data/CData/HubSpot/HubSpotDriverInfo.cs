namespace System.Data.CData.HubSpot {
  /// <summary>Fixed facts about the provider.</summary>
  internal static class HubSpotDriverInfo {
    public const string dataSource = "HubSpot";
    public const string DriverUri = "jdbc:hubspot:";
  }
}
