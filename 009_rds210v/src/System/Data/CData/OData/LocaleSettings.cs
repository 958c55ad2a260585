using System.Globalization;

namespace System.Data.CData.OData {
  /// <summary>Culture the provider formats and parses values with.</summary>
  internal static class LocaleSettings {
    private static CultureInfo culture = CultureInfo.InvariantCulture;

    public static void applyDefaultCulture(string name) {
      try {
        culture = CultureInfo.GetCultureInfo(name);
      }
      catch (CultureNotFoundException) {
        culture = CultureInfo.InvariantCulture;
      }
    }
  }
}
