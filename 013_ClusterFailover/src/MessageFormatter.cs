using System;
using System.Globalization;

namespace Cluster.Failover {
  /// <summary>Fills a message pattern's {0}-style places with its arguments.</summary>
  internal static class MessageFormatter {
    public static string Format(string pattern, object[] args) {
      return string.Format(CultureInfo.InvariantCulture, pattern, args ?? new object[0]);
    }
  }
}
