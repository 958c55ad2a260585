namespace System.Data.CData.Salesforce
{
  /// <summary>
  /// A Config() argument: "name" reads a setting, "name=value" sets it.
  /// </summary>
  internal sealed class ConfigString
  {
    public readonly string Name;
    public readonly string Value;

    public ConfigString(string config)
    {
      int eq = config == null ? -1 : config.IndexOf('=');
      Name = eq < 0 ? config : config.Substring(0, eq).Trim();
      Value = eq < 0 ? null : config.Substring(eq + 1).Trim();
    }
  }
}
