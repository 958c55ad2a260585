using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Written from its callers in this part.</summary>
  internal class SqlException : Exception {
    public SqlException(params object[] a){}
    public SqlException(){}
  }
}
