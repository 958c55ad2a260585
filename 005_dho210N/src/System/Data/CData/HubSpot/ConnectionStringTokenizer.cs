using System.Data.Common;

namespace System.Data.CData.HubSpot {
  /// <summary>Hands out the key=value pairs of a connection string one by one.</summary>
  internal class ConnectionStringTokenizer {
    private readonly CDataConnectionStringReader reader;

    public ConnectionStringTokenizer(string connectionString) {
      reader = new CDataConnectionStringReader(connectionString ?? "");
    }

    public ConnectionStringToken NextToken() {
      CDataConnectionStringElement element = reader.getChunk();
      return element == null ? null : new ConnectionStringToken(element.Key, element.Value);
    }
  }
}
