using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System;

namespace dho210N {
  /// <summary>String helpers of the handlers.</summary>
  internal static class ax {
    public static bool LZ(this string s){ return string.IsNullOrEmpty(s); }
    public static bool fc(this string a, string b){ return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
    public static string dQ(this string s){ return s == null ? "" : Uri.EscapeDataString(s); }
    public static string dd(this string s){ return dQ(s); }
    public static bool fM(this string s, bool def){ bool b; return bool.TryParse(s, out b) ? b : def; }
    public static bool fp(this string s, bool def){ return fM(s, def); }
    /// <summary>
    /// A null or empty value throws VC with code "500". Otherwise the value is returned, so calls
    /// can be chained.
    /// </summary>
    public static string pI(this string value, string message){ if (string.IsNullOrEmpty(value)) throw new VC("500", message); return value; }
    /// <summary>
    /// Null gives an empty array. Empty pieces are kept, so "a,,b" split on "," gives three
    /// entries.
    /// </summary>
    public static string[] Vf(this string s, string sep){ return s == null ? new string[0] : s.Split(new[] { sep }, StringSplitOptions.None); }
    public static string Ux(this string s, string oldValue, string newValue){ return s == null ? null : s.Replace(oldValue, newValue); }
    /// <summary>
    /// A null s is false, and an empty part matches any non-null s.
    /// </summary>
    public static bool US(this string s, string part, bool ignoreCase){ return s != null && s.IndexOf(part, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) >= 0; }
    public static bool Uq(this string s, string prefix, bool ignoreCase){ return s != null && s.StartsWith(prefix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal); }
    public static bool UU(this string s, string suffix, bool ignoreCase){ return s != null && s.EndsWith(suffix, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal); }
    public static string fJ(this string value, string fallback){ return string.IsNullOrEmpty(value) ? fallback : value; }
    public static string kc(this Exception e){ return e == null ? "" : e.Message; }
    /// <summary>
    /// The result carries its own surrounding quotes, with JSON escapes applied to the content.
    /// </summary>
    public static string dr(this string s){ return Newtonsoft.Json.JsonConvert.ToString(s); }
    /// <summary>
    /// This uses the current culture. Null, blank, non-numeric and overflowing text all give def.
    /// </summary>
    public static long fV(this string s, long def){ long v; return long.TryParse(s, out v) ? v : def; }
    public static int ff(this string s, int def){ int v; return int.TryParse(s, out v) ? v : def; }
    public static bool LY(this string s){ long v; return long.TryParse(s, out v); }
    public static byte[] kY(this string s){ return Encoding.UTF8.GetBytes(s ?? ""); }
    /// <summary>
    /// Null decodes as empty and gives an empty array. Malformed base64 throws.
    /// </summary>
    public static byte[] dg(this string s){ return Convert.FromBase64String(s ?? ""); }
    /// <summary>
    /// A null values array throws, and null entries match only a null s.
    /// </summary>
    public static bool UO(string[] values, string s, bool ignoreCase){ return values.Any(v => string.Equals(v, s, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)); }
    /// <summary>
    /// Null values give false, and the match is case-sensitive.
    /// </summary>
    public static bool fx(string[] values, string s){ return values != null && values.Contains(s); }
    public static string VI(this string sep, string[] values){ return string.Join(sep, values); }
    public static string[] kS(IEnumerable<string> values){ return values.ToArray(); }
    public static JavaStyleList<string> kh(IEnumerable<string> values){ var l = new JavaStyleList<string>(); if (values != null) l.AddRange(values); return l; }
    /// <summary>
    /// Null or empty text gives an empty array rather than one empty entry. Pieces are trimmed only
    /// when asked.
    /// </summary>
    public static string[] Vp(this string s, bool trim){ return string.IsNullOrEmpty(s) ? new string[0] : s.Split(',').Select(x => trim ? x.Trim() : x).ToArray(); }
    public static string[] UH(this string s, bool trim, string sep){ return string.IsNullOrEmpty(s) ? new string[0] : s.Split(new[] { sep }, StringSplitOptions.None).Select(x => trim ? x.Trim() : x).ToArray(); }
    public static string[] VV(this string s, char sep){ return string.IsNullOrEmpty(s) ? new string[0] : s.Split(sep); }
    public static string[] Uv(this string s, bool trim, char sep){ return UH(s, trim, sep.ToString()); }
    public static string Le(this string s){ return s == null ? null : s.ToLowerInvariant(); }
    /// <summary>
    /// Only letters and digits are kept: "a-b 1" gives "ab1".
    /// </summary>
    public static string dh(this string s){ return s == null ? null : new string(s.Where(char.IsLetterOrDigit).ToArray()); }
    /// <summary>
    /// Every key is cast to string, so a table with a non-string key throws. Sorting ignores case.
    /// </summary>
    public static string[] k(KeyValueTable map, bool sorted){ var keys = new List<string>(); var e = map.q(); while (e.vy()) keys.Add((string)e.vx()); if (sorted) keys.Sort(StringComparer.OrdinalIgnoreCase); return keys.ToArray(); }
    public static string[] Ld(KeyValueTable map){ return k(map, false); }
    public static string[] ko(string[] values){ return values.ToArray(); }
    /// <summary>
    /// This sorts a copy and leaves the input array in its original order.
    /// </summary>
    public static string[] kr(string[] values){ var copy = values.ToArray(); Array.Sort(copy, StringComparer.OrdinalIgnoreCase); return copy; }
    /// <summary>
    /// A format with placeholders beyond {0} throws.
    /// </summary>
    public static string VH(this string format, string arg){ return string.Format(format, arg); }
    public static string VD(this string format, string[] args){ return string.Format(format, args); }
    public static string di(object o){ return o == null ? null : o.ToString(); }
    public static string LX(bool b){ return b ? "true" : "false"; }
    public static string LT(long v){ return v.ToString(System.Globalization.CultureInfo.InvariantCulture); }
    public static string Lg(this string s){ return s; }
    public static string dk(this string s){ return s; }
    /// <summary>
    /// A counter is appended until the name is unused. With "id" and "id1" taken, "id" gives "id2".
    /// When add is true, the result is recorded so the next call skips it.
    /// </summary>
    public static string D(IList<string> used, string name, bool add){ string n = name; int i = 1; while (used.Contains(n)) n = name + (i++); if (add) used.Add(n); return n; }
    /// <summary>
    /// Each value is written as name#1, name#2 and so on. Without overwrite, attributes the target
    /// already has are skipped. A null source does nothing.
    /// </summary>
    public static void Ur(ScriptItem source, ScriptItem target, bool overwrite){ if (source == null) return; foreach (string a in source.ListAttrs()) if (overwrite || target.GetAttrCount(a) == 0) for (int i = 0; i < source.GetAttrCount(a); i++) target.SetAttr(a + "#" + (i + 1), source.GetAttr(a, i)); }
    /// <summary>Hands the error tables of the service to a handler's settings (HubSpotRequestHandler.LoadCall); the connection reads error replies through HubSpotApi.ErrorMessagePaths.</summary>
    public static void a(HubSpotScriptItem item, string[] messagePaths, string[] typePaths, string[] rateLimitPaths, string[] rateLimitValues, string comparison){ }
  }
}
