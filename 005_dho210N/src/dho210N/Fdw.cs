using System;

namespace dho210N {
  /// <summary>The clock of the handlers.</summary>
  internal class Fdw {
    /// <summary>The time now, in milliseconds since 1970 (UTC).</summary>
    public static long L() {
      return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
    }
  }
}
