/*
 * Exposes one shared DbProviderFactory for the OData ADO.NET types. The static constructor fills
 * Instance once while holding SyncRoot, and the constructor is private, so callers reach the
 * factory through Instance. Each Create method returns a new, separate object of the matching
 * OData class. Only CanCreateDataSourceEnumerator holds a fixed value.
 */
using System.Data.Common;
using rds210v;
using System.Management;
using System.Data.SqlTypes;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Security.Cryptography.X509Certificates;


namespace System.Data.CData.OData {
public class ODataProviderFactory : DbProviderFactory
{
  public static ODataProviderFactory Instance = null;
  public static object SyncRoot = new object();

  private ODataProviderFactory () {
  }

  /// <summary>
  /// The runtime runs a static constructor once, before the type is first used, so Instance is set
  /// before any caller can read it through the class.
  /// </summary>
  static ODataProviderFactory() {
    lock (SyncRoot) {
      if (Instance == null) {
        Instance = new ODataProviderFactory();
      }
    }
  }

  public override bool CanCreateDataSourceEnumerator {
    get {
      return false;
    }
  }

  public override DbCommand CreateCommand() 
  {
    return new ODataFactoryCommand();
  }

  public override DbCommandBuilder CreateCommandBuilder() 
  {
    return new ODataFactoryCommandBuilder();
  }

  public override DbConnection CreateConnection() 
  {
    return new ODataFactoryConnection();
  }

  public override DbDataAdapter CreateDataAdapter() 
  {
    return new ODataFactoryDataAdapter();
  }

  public override DbDataSourceEnumerator CreateDataSourceEnumerator() {
    return new ODataDataSourceEnumerator();
  }

  public override DbParameter CreateParameter() {
    return new ODataFactoryParameter();
  }

  public override DbConnectionStringBuilder CreateConnectionStringBuilder() {
    return new ODataFactoryConnectionStringBuilder();
  }

} // ODataProviderFactory

} // System.Data.CData.OData
