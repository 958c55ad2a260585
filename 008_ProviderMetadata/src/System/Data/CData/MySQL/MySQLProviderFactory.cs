using System;
using System.Data.Common;

namespace System.Data.CData.MySQL
{
  /// <summary>
  /// Makes the provider's ADO.NET objects for code that works through DbProviderFactory.
  /// </summary>
  public sealed class MySQLProviderFactory : DbProviderFactory
  {
    /// <summary>
    /// The single instance, reached through this public static field. The private constructor keeps
    /// it the only one.
    /// </summary>
    public static readonly MySQLProviderFactory Instance = new MySQLProviderFactory();

    private MySQLProviderFactory()
    {
    }

    public override DbConnection CreateConnection()
    {
      return new MySQLConnection();
    }

    public override DbCommand CreateCommand()
    {
      return new MySQLCommand();
    }

    public override DbParameter CreateParameter()
    {
      return new MySQLParameter();
    }

    public override DbConnectionStringBuilder CreateConnectionStringBuilder()
    {
      return new MySQLConnectionStringBuilder();
    }
  }
}
