namespace System.Data.CData.OData {
  /// <summary>
  /// Reads a connection string pair by pair; GetArg returns null once the text is used up.
  /// </summary>
  internal class CSBuilder {
    private readonly SettingsParser parser;

    public CSBuilder(string connectionString) {
      parser = new SettingsParser(connectionString);
    }

    public CallbackKeyValue GetArg() {
      Setting s = parser.getNextToken();
      return s == null ? null : new CallbackKeyValue(s.key, s.value);
    }
  }
}
