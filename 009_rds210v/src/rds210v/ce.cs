namespace rds210v {
  /// <summary>
  /// The connection type the adapter base works with (cc.GetConnection); CDataConnection derives
  /// from it.
  /// </summary>
  public abstract class ce : System.Data.Common.DbConnection {
  }
}
