using System.Collections.Generic;

namespace rds210v {
  /// <summary>
  /// Process-wide provider settings given as "name=value;..." text (ProviderInfo.EnableFipsMode).
  /// </summary>
  internal class ProviderSettingsStore {
    /// <summary>
    /// Static, so every instance shares one table; setting names match without regard to case.
    /// </summary>
    private static readonly Dictionary<string, string> settings = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

    public void Load(string text) {
      System.Data.CData.OData.SettingsParser parser = new System.Data.CData.OData.SettingsParser(text);
      System.Data.CData.OData.Setting s;
      // The lock keeps concurrent loads on the shared dictionary apart. A later token with the
      // same name overwrites an earlier one, both within one text and across loads.
      lock (settings) {
        while ((s = parser.getNextToken()) != null)
          settings[s.key] = s.value;
      }
    }
  }
}
