namespace System.Data.CData {
  /// <summary>
  /// One "name=value" (set) or "name" (get) text handed to HubSpotConnection.Config.
  /// </summary>
  public class ConfigurationSetting {
    public ConfigurationSetting(string config) {
      string text = config ?? "";
      int eq = text.IndexOf('=');
      if (eq < 0) {
        Name = text.Trim();
      } else {
        Name = text.Substring(0, eq).Trim();
        Value = text.Substring(eq + 1).Trim();
        IsSet = true;
      }
    }

    public string Name { get; private set; }
    public string Value { get; private set; }
    public bool IsSet { get; private set; }
  }
}
