namespace System.Data.CData.HubSpot {
  /// <summary>Fills the {0}, {1}... places of a message with its arguments.</summary>
  internal static class CDataHubSpotSeralizer {
    public static string Serialize(string format, params object[] args) {
      return string.Format(Globalization.CultureInfo.InvariantCulture, format, args);
    }
  }
}
