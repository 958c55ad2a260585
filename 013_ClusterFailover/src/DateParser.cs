using System;
using System.Globalization;

namespace Cluster.Failover {
  /// <summary>
  /// A date/time read from text: ISO 8601 and the invariant culture's forms. Text without a zone
  /// is taken as UTC or as local time, as the caller asks.
  /// </summary>
  internal sealed class DateParser {
    private readonly DateTime value;

    private DateParser(DateTime value) {
      this.value = value;
    }

    /// <summary>Reads a date/time; text that is none fails with a XeroException when strict, else gives null.</summary>
    public static DateParser Parse(string text, bool assumeUtc, bool strict) {
      DateTime parsed;
      DateTimeStyles styles = assumeUtc ? DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal : DateTimeStyles.AssumeLocal;
      if (text != null && DateTime.TryParse(text.Trim(), CultureInfo.InvariantCulture, styles, out parsed))
        return new DateParser(parsed);
      if (strict)
        throw new XeroException("DateParser", "'" + text + "' is not a date.");
      return null;
    }

    /// <summary>The date in a format (quoted parts as in .NET formats), in UTC or as read.</summary>
    public string Format(string format, bool utc) {
      DateTime date = utc ? value.ToUniversalTime() : value;
      return date.ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>The date, as read, in a format.</summary>
    public string Format(string format) {
      return value.ToString(format, CultureInfo.InvariantCulture);
    }
  }
}
