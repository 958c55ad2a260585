using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>String and value helpers of the readable handler classes.</summary>
  internal static class Utils {
    /// <summary>
    /// Null and the empty string count as empty. Whitespace does not.
    /// </summary>
    public static bool IsNulls(object o){ return o == null || (o is string && ((string)o).Length == 0); }
    public static bool EqualsIgnoreCase(string a, string b){ return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
    public static bool ToBool(string s, bool def){ bool b; return bool.TryParse(s, out b) ? b : def; }
    public static string ToString(object o, string def){ return o == null ? def : o.ToString(); }
    /// <summary>
    /// Null encodes as the empty string.
    /// </summary>
    public static string EncodeUrl(string s){ return Uri.EscapeDataString(s ?? ""); }
    public static string GetMessage(Exception e){ return e == null ? "" : e.Message; }
    public static string Normalize(string s){ return s == null ? "" : s.Trim().ToLowerInvariant(); }
    /// <summary>
    /// This parses with the machine's current culture, so whether "1,5" counts depends on where it
    /// runs.
    /// </summary>
    public static bool IsNumeric(string s){ double d; return double.TryParse(s, out d); }
    /// <summary>
    /// A null values array throws.
    /// </summary>
    public static bool ArrayContains(string[] values, string s, bool ignoreCase){ return ax.UO(values, s, ignoreCase); }
    public static bool ContainsString(string s, string part, bool ignoreCase){ return ax.US(s, part, ignoreCase); }
  }
}
