/*
 * Sets up MariaDB data access by finding the MySqlConnector driver type by its assembly name,
 * wrapping it in a DatabaseConnection labelled "MariaDB", and passing that to the base as parent
 * access. Query modifiers come from that inner connection, and building a connection string always
 * throws.
 */
using System;
using EvdeFen.Cache;
using EvdeFen.Sql;
namespace DevOpsConnector {
internal class MariaDbDataAccess : RealDbDataAccess {
  private DatabaseConnection innerAccess;
  // The MariaDB driver: the served MySqlConnector package, found by its assembly name.
  private const string DriverName = "MySqlConnector";

  public MariaDbDataAccess(EvdeFen.Sql.IDataConnection connection) : base(connection) {
    // Only this constructor assigns the private innerAccess, so it is null here and setup always
    // runs.
    bool aa = this.innerAccess != null;
    if (!aa) {
      ProviderTypeInfo ad;
      try {
        ad = ProviderTypeInfo.E(DriverName);
      } catch (System.Exception ex) {
        // Wraps a failed driver lookup and keeps the original as the inner exception.
        throw new System.Exception("[MariaDB] Creating CDATAMariaDBDataAccess is failed.", ex);
      }

      this.innerAccess = new DatabaseConnection(connection, "MariaDB", ad);
      // innerAccess must be set first, since CreateQueryModifier reads it.
      SetParentAccess(this.innerAccess);
    }
  }

  protected internal override string GetProviderName()  {
    return "MariaDB";
  }

  protected internal override ProviderTypeInfo CreateQueryProcessor(string j, string aa, CacheDictionary<string, string> ab)  {
    // Ignores all three arguments and repeats the constructor's driver lookup.
    return ProviderTypeInfo.E(DriverName);
  }

  protected internal override MetadataOptions CreateQueryModifier()  {
    return this.innerAccess.CreateQueryModifier();
  }

  protected internal override string BuildConnectionString(CacheDictionary<string, string> j)  {
    throw new DataAccessException("MariaDB", "The CDatMariaDB could will be not invoked this method.");
  }

  public static bool IsSystemTable(string j)  {
    // Null or empty gives false; otherwise either name matches case-insensitively, e.g. "MARIADB"
    // gives true.
    return !StringUtil.IsNullOrEmpty(j) && (StringUtil.EqualsIgnoreCase(j, "mariadb") || StringUtil.EqualsIgnoreCase(j, "System.Data.CData.MariaDB"));
  }
}
}
