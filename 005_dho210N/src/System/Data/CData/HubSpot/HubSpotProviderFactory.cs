using System.Data.Common;

namespace System.Data.CData.HubSpot {
  /// <summary>Creates the provider's connection, command, parameter and builder objects.</summary>
  public sealed class HubSpotProviderFactory : DbProviderFactory {
    /// <summary>
    /// Single shared instance. DbProviderFactories looks for a public static Instance field, and
    /// the private constructor prevents other instances.
    /// </summary>
    public static readonly HubSpotProviderFactory Instance = new HubSpotProviderFactory();

    private HubSpotProviderFactory() {
    }

    public override DbConnection CreateConnection() {
      return new HubSpotConnection();
    }

    public override DbCommand CreateCommand() {
      // The command starts with empty text and no connection.
      return new HubSpotCommand("", null);
    }

    public override DbParameter CreateParameter() {
      return new HubSpotParameter();
    }

    public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
      return new HubSpotConnectionStringBuilder();
    }
  }
}
