namespace System.Data.CData.Salesforce
{
  using System.Data.Common;

  /// <summary>
  /// Creates the provider's ADO.NET objects.
  /// </summary>
  public sealed class SalesforceProviderFactory : DbProviderFactory
  {
    /// <summary>
    /// The one shared factory. Each Create method returns a new object, so callers never share a
    /// connection, command or builder through it.
    /// </summary>
    public static readonly SalesforceProviderFactory Instance = new SalesforceProviderFactory();

    public override DbConnection CreateConnection() { return new SalesforceConnection(); }

    public override DbCommand CreateCommand() { return new SalesforceCommand(); }

    public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new SalesforceConnectionStringBuilder(); }
  }
}
