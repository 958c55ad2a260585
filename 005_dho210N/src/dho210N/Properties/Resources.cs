namespace dho210N.Properties {
  /// <summary>
  /// The part's resources, whose namespace FileStreamFactory and HubSpotAnalyticsReportRules name in a using directive; they read none
  /// of them.
  /// </summary>
  internal static class Resources {
  }
}
