using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Written from its callers in this part, which use only the type itself.</summary>
  internal class HttpRequestWrapper {
  }
}
