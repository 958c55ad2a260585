using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Cluster.Failover {
  /// <summary>
  /// The part's string helpers: comparisons that ignore case, null-or-empty tests, parsing with a
  /// default, splitting, joining and message formatting.
  /// </summary>
  internal static class StringHelper2 {
    /// <summary>True when the text is null or empty.</summary>
    public static bool IsNullOrEmpty(string value) {
      return string.IsNullOrEmpty(value);
    }

    /// <summary>Compares two texts without regard to case; two nulls are equal.</summary>
    public static bool pO(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    public static bool EqualsIgnoreCase(string a, string b) {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Matches a name against a pattern where % stands for any run of characters and _ for one
    /// character, without regard to case.
    /// </summary>
    public static bool MatchesPattern(string pattern, string value) {
      if (pattern == null || value == null)
        return pattern == value;
      return Like(pattern.ToLowerInvariant(), 0, value.ToLowerInvariant(), 0);
    }

    private static bool Like(string p, int pi, string v, int vi) {
      while (pi < p.Length) {
        char c = p[pi];
        if (c == '%') {
          for (int k = vi; k <= v.Length; k++) {
            if (Like(p, pi + 1, v, k))
              return true;
          }
          return false;
        }
        if (vi >= v.Length || (c != '_' && c != v[vi]))
          return false;
        pi++;
        vi++;
      }
      return vi == v.Length;
    }

    /// <summary>Reads "true"/"false" (also yes/no, on/off, 1/0); anything else gives the default.</summary>
    public static bool ParseBool(string value, bool defaultValue) {
      if (string.IsNullOrEmpty(value))
        return defaultValue;
      switch (value.Trim().ToLowerInvariant()) {
        case "true": case "yes": case "on": case "1":
          return true;
        case "false": case "no": case "off": case "0":
          return false;
      }
      return defaultValue;
    }

    /// <summary>The text, or the default when it is null or empty.</summary>
    public static string ValueOrDefault(string value, string defaultValue) {
      return string.IsNullOrEmpty(value) ? defaultValue : value;
    }

    /// <summary>Reads an integer; a null, empty or unreadable text gives the default.</summary>
    public static int ToInt(string value, int defaultValue) {
      int result;
      if (value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
        return result;
      return defaultValue;
    }

    public static string FormatInt(int value) {
      return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string FormatBool(bool value) {
      return value ? "true" : "false";
    }

    /// <summary>The message of an error, or of its innermost cause when it has none.</summary>
    public static string GetMessage(Exception error) {
      if (error == null)
        return "";
      return string.IsNullOrEmpty(error.Message) && error.InnerException != null ? GetMessage(error.InnerException) : error.Message;
    }

    public static string Format(string format, params object[] args) {
      return string.Format(CultureInfo.InvariantCulture, format, args);
    }

    public static string FormatArgs(string format, string[] args) {
      return string.Format(CultureInfo.InvariantCulture, format, (object[])args);
    }

    /// <summary>Splits on the separator and trims each part when asked; empty parts are dropped.</summary>
    public static string[] SplitNonEmpty(string value, bool trim, string separator) {
      if (value == null)
        return new string[0];
      List<string> parts = new List<string>();
      foreach (string part in value.Split(new string[] { separator }, StringSplitOptions.None)) {
        string item = trim ? part.Trim() : part;
        if (item.Length > 0)
          parts.Add(item);
      }
      return parts.ToArray();
    }

    /// <summary>Splits on the separator and trims each part; empty parts are kept.</summary>
    public static string[] Split(string value, string separator) {
      if (value == null)
        return new string[0];
      string[] parts = value.Split(new string[] { separator }, StringSplitOptions.None);
      for (int i = 0; i < parts.Length; i++)
        parts[i] = parts[i].Trim();
      return parts;
    }

    /// <summary>Splits on the separator, keeping every part as it is.</summary>
    public static string[] SplitAsIs(string value, string separator) {
      if (value == null)
        return new string[0];
      return value.Split(new string[] { separator }, StringSplitOptions.None);
    }

    public static string Replace(string value, string find, string replacement) {
      return value == null ? null : value.Replace(find, replacement);
    }

    /// <summary>The position of a text in the array, ignoring case, or -1.</summary>
    public static int IndexOfIgnoreCase(string[] values, string value) {
      if (values == null)
        return -1;
      for (int i = 0; i < values.Length; i++) {
        if (EqualsIgnoreCase(values[i], value))
          return i;
      }
      return -1;
    }

    /// <summary>A key that compares without regard to case.</summary>
    public static string NormalizeKey(string value) {
      return value == null ? null : value.ToLowerInvariant();
    }

    /// <summary>Escapes the characters that XML text cannot hold.</summary>
    public static string EscapeXml(string value) {
      return value == null ? null : System.Security.SecurityElement.Escape(value);
    }

    /// <summary>Writes a date/time text in the given format; a text that is no date stays as it is.</summary>
    public static string FormatDate(string value, string format) {
      DateTime date;
      if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
        return date.ToString(format, CultureInfo.InvariantCulture);
      return value;
    }

    /// <summary>
    /// Copies the named values of one context into another; with replace set, a value the target
    /// holds already is overwritten.
    /// </summary>
    public static void CopyValues(IRequestContext from, IRequestContext to, bool replace) {
      foreach (string name in new List<string>(from.GetNames())) {
        if (replace || to.GetValue(name) == null)
          to.SetValue(name, from.GetValue(name));
      }
    }

    /// <summary>Appends the upper-case form of a text to the builder.</summary>
    public static void AppendUpper(string value, SegmentBuilder builder) {
      if (value != null)
        builder.Append(value.ToUpperInvariant());
    }
  }
}
