namespace System.Data.CData.HubSpot {
  /// <summary>The language of the provider's messages, fixed once per process.</summary>
  internal static class LocaleManager {
    private static string locale = "en";

    public static void SetLocale(string value) {
      locale = value;
    }

    public static string GetLocale() {
      return locale;
    }
  }
}
