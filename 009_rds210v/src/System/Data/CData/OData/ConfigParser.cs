namespace System.Data.CData.OData {
  /// <summary>
  /// Config text for ODataConnection.Config: "name=value;..." pairs, each set on the connection.
  /// </summary>
  internal class ConfigParser {
    private readonly SettingsParser parser;

    public ConfigParser(string config) {
      parser = new SettingsParser(config);
    }

    public Setting next() {
      return parser.getNextToken();
    }
  }
}
