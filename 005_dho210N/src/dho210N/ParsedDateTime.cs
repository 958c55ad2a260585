using System;
using System.Globalization;

namespace dho210N {
  /// <summary>
  /// A date and time read from the text the handlers are given: epoch milliseconds or an ISO
  /// 8601 date (UTC unless it carries an offset).
  /// </summary>
  internal class ParsedDateTime {
    private readonly DateTimeOffset value;

    /// <summary>A parser: its H reads a date.</summary>
    public ParsedDateTime() : this(DateTimeOffset.UtcNow) {
    }

    public ParsedDateTime(DateTimeOffset value) {
      this.value = value;
    }

    public static ParsedDateTime H(string text) {
      return p(text, true, true);
    }

    public static ParsedDateTime p(string text, bool withZone, bool lenient) {
      long millis;
      if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out millis))
        return new ParsedDateTime(DateTimeOffset.FromUnixTimeMilliseconds(millis));
      return new ParsedDateTime(DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal));
    }

    public static ParsedDateTime D() {
      return new ParsedDateTime(DateTimeOffset.UtcNow);
    }

    public ParsedDateTime H(string text, bool withZone, bool lenient) {
      return p(text, withZone, lenient);
    }

    /// <summary>Epoch milliseconds.</summary>
    public long jE() {
      return value.ToUnixTimeMilliseconds();
    }

    /// <summary>Epoch seconds.</summary>
    public long jU() {
      return value.ToUnixTimeSeconds();
    }

    /// <summary>Formats with a Java date pattern ('T' quoted, Z the +hhmm offset).</summary>
    public string xa(string javaPattern) {
      string text = value.ToString(javaPattern.Replace("Z", "zzz"), CultureInfo.InvariantCulture);
      return javaPattern.EndsWith("Z") ? text.Remove(text.Length - 3, 1) : text;
    }

    public string b(string format, bool utc) {
      return ToString();
    }

    public override string ToString() {
      return value.UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
    }
  }
}
