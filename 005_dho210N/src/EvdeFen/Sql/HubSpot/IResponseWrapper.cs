using System.Collections.Generic;
using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class IResponseWrapper {
    public dynamic Get(params object[] a) { return null; }
    public dynamic sendHTTPRequest(params object[] a) { return null; }
    public dynamic GetCancellationToken(params object[] a) { return null; }
    public dynamic GetWrapper(params object[] a) { return null; }
  }
}
