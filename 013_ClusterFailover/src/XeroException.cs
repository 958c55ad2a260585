using System;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>An error of the accounting API or of the part's handling of it.</summary>
  internal class XeroException : DataAccessException {
    public XeroException(string source, string message) : base(source, message) {
    }

    public XeroException(string source, string message, Exception inner) : base(source, message, inner) {
    }
  }
}
